/*
 * Shows the buttons of one toolbar controller as ToolBarControlItem children in a pixel layout,
 * and rebuilds them whenever the controller's content list changes. RecalcLayout runs on load,
 * resize, setting changes and content changes. It measures every item, picks a single-row,
 * single-column or flowing arrangement, moves the placed items and empties those that don't fit.
 * The emptied items are collected in _hiddenItems and offered through a chevron button, whose
 * context menu is rebuilt on each click; the icons it creates are queued and disposed when the
 * menu closes. Handlers subscribed in OnLoadComplete are removed in OnUnLoad. Double-clicking
 * inside a floating dock form animates that form to the size returned by ComputeSizeToContent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using Rhino.Runtime;
using Rhino.UI.Internal.RuiIo;
using Rhino.UI.Runtime;
using HostUtils = Rhino.Runtime.HostUtils;
using Rhino.Resources;
using Eto.Drawing;
using System.Collections.Concurrent;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  /// <summary>
  /// Children are ToolBarControlItem buttons plus, once it is first needed, a single
  /// ChevronDrawable. The layout code filters children by type, so the chevron is never measured as
  /// an item.
  /// </summary>
  sealed class ToolBarControl : BasePixelLayout, Rhino.UI.IPanel
  {
    /// <summary>
    /// Optional; when it is null, every item is created with a null edit mode.
    /// </summary>
    private readonly ToolbarControlEditStates _editStates;
    /// <summary>
    /// Icons made for the chevron menu entries. They are disposed when the menu is rebuilt or
    /// closed, not when the toolbar items change.
    /// </summary>
    private ConcurrentQueue<Icon> _chevronIconsToDispose = new ConcurrentQueue<Icon>();
    /// <summary>
    /// Theme seen at load or at the last settings change, so icon caches are cleared only when the
    /// theme actually switches.
    /// </summary>
    bool _cachedDarkModeValue;
    /// <summary>
    /// Null until RetainIconCache is first read; after that the value is fixed for the life of the
    /// control.
    /// </summary>
    bool? _keepIconCache;
    /// <summary>
    /// Created by the Chevron property on first access, never in the constructor.
    /// </summary>
    private ChevronDrawable _chevron = null;
    private ContextMenu _chevronMenu = null;
    /// <summary>
    /// Refilled by every layout pass and read by OnChevronClicked to build the menu.
    /// </summary>
    private List<ToolBarControlItem> _hiddenItems = new List<ToolBarControlItem>();

    /// <summary>
    /// When true, layout always uses SingleColumnWithSeparators and skips the separator-based mode
    /// test.
    /// </summary>
    private bool ForceSingleColumn { get; }
    private ToolBarController Controller { get; }

    public ToolBarControl(ToolBarController toolbarController, bool forceSingleColumn, ToolbarControlEditStates editStates = null)
      : base(false)
    {
      if (toolbarController == null)
      {
        throw new ArgumentNullException(nameof(toolbarController));
      }
      // MRU toolbars are cleaned before any buttons are built, so stale entries never get a
      // control; OnLoadComplete cleans them again.
      if (toolbarController.IsMruToolbar)
      {
        toolbarController.ValidateAndCleanMRUItems();
      }
      ForceSingleColumn = forceSingleColumn;
      _editStates = editStates;
      AllowDrop = true;
      Controller = toolbarController;
      Size = Drawing.ToolBarButtonSize;
      // Only creates the children, all at 0,0; their real positions come later from RecalcLayout.
      AddToolbarButtons();
    }

    /// <summary>
    /// Rebuilds every item child from the controller. Old items are removed and disposed rather
    /// than reused, which also closes gaps left by earlier rows. Non-item children such as the
    /// chevron stay in place.
    /// </summary>
    private void AddToolbarButtons()
    {
      if (IsDisposed) { return; }
      if (Controller == null)
      {
        return;
      }

      // To remove the 'Row Gaps' in the toolbar, we remove all the items and add them back.
      var children = Children.ToList();
      for (int i = 0; i < children.Count; i++)
      {
        // Each child is handled in its own try, so one failing removal or dispose is logged and
        // the loop goes on with the rest.
        try
        {
          if (children[i] is not ToolBarControlItem controlItem)
          {
            continue;
          }

          if (controlItem.IsDisposed)
          {
            continue;
          }

          Remove(controlItem);
          controlItem.Dispose();
        }
        catch (Exception ex)
        {
          TabPanelUtilities.DumpException(ex);
        }
      }

      // Edit states are cleared here so they are rebuilt in step with the new item list below.
      _editStates?.ClearItems();

      // This count includes null and unsupported entries, so the flag passed to AddItem is true
      // only when the controller holds exactly one entry.
      int count = Controller.Count;
      foreach (ToolBarItemController itemController in Controller)
      {
        if (itemController == null)
        {
          continue;
        }

        // Unsupported items get no control at all, so they are neither laid out nor listed in the
        // chevron menu.
        if (!itemController.IsSupportedOnThisPlatform)
        {
          continue;
        }

        BriroTraEditMode editMode = null;
        if (_editStates != null)
        {
          editMode = _editStates.AddItem(itemController, 1 == count);
        }

        var toolBarControlItem = new ToolBarControlItem(itemController, editMode);
        Add(toolBarControlItem, 0, 0);
      }
    }

    void OnRhinoAppSettingsChanged(object sender, EventArgs e)
    {
      bool darkMode = HostUtils.RunningInDarkMode;
      if (_cachedDarkModeValue != darkMode)
      {
        _cachedDarkModeValue = darkMode;
        // Invalidate only when at least one item reports that it actually cleared a cache.
        if (ClearBitmapCache())
        {
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Cached icons depend on the image size setting, so they are dropped first; a relayout needs
    /// the control to be loaded.
    /// </summary>
    void OnSizeSettingChanged(object sender, EventArgs e)
    {
      ClearBitmapCache();
      if (Loaded)
      {
        RecalcLayout();
      }
    }

    /// <summary>
    /// Returns true if any item's ClearIconCache returned true. The call is placed before "|| rc"
    /// so that it runs on every item; with the operands reversed, the first true would skip the
    /// rest.
    /// </summary>
    bool ClearBitmapCache()
    {
      bool rc = false;
      foreach (Control child in Children)
      {
        if (child is ToolBarControlItem item)
        {
          rc = item.ClearIconCache() || rc;
        }
      }
      return rc;
    }

    /// <summary>
    /// Called when a panel is shown, non-undoable.
    /// </summary>
    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
    }

    /// <summary>
    /// Called when the document panel is hidden, non-undoable.
    /// </summary>
    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
    {
      // Caches are only cleared while loaded; an unloaded control has either already cleared them
      // in OnUnLoad or kept them on purpose.
      if(Loaded)
      {
        ClearBitmapCache();
      }
    }

    /// <summary>
    /// Called when the document panel is closed.
    /// </summary>
    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument)
    {
      if (Loaded)
      {
        ClearBitmapCache();
      }
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // Runs after base disposal, on whatever items are still listed in Children.
      ClearBitmapCache();
    }
    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      // Seeds the cached theme, so the first settings change is compared against the state at
      // load.
      _cachedDarkModeValue = HostUtils.RunningInDarkMode;
      // These three subscriptions are removed again in OnUnLoad; the two methods must stay paired.
      RhinoApp.AppSettingsChanged += OnRhinoAppSettingsChanged;
      TabPanelSettings.ToolBarImageSizeChanged += OnSizeSettingChanged;
      Controller.ContentListChanged += OnContentListChanged;

      if (Controller.IsMruToolbar)
      {
        // Do clean-up or other initialization first thing and force a layout
        Controller.ValidateAndCleanMRUItems();
        // Forces a layout right after the MRU cleanup so the cleaned list is shown at once.
        RecalcLayout();
      }
    }
    protected override void OnUnLoad(EventArgs e)
    {
      RhinoApp.AppSettingsChanged -= OnRhinoAppSettingsChanged;
      TabPanelSettings.ToolBarImageSizeChanged -= OnSizeSettingChanged;
      Controller.ContentListChanged -= OnContentListChanged;
      // Hosted sidebar views keep their icons across unload and reload; every other host drops
      // them here.
      if (!RetainIconCache)
      {
        ClearBitmapCache();
      }
      base.OnUnLoad(e);
    }

    void OnContentListChanged(object sender, EventArgs e)
    {
      if (IsDisposed) { return; }
      // Rebuilding the children doesn't position them; the RecalcLayout call below does that once
      // the control is loaded.
      AddToolbarButtons();

      if (Loaded)
      {
        RecalcLayout();
      }
    }

    /// <summary>
    /// True when DataContext is a TabPanelCollection that is a hosted sidebar view, or a sidebar
    /// while the Eto command UI is on. Any other DataContext, including null, gives false. Because
    /// the result is cached, a later DataContext change has no effect.
    /// </summary>
    bool RetainIconCache
    {
      get
      {
        if (null == _keepIconCache)
        {
          var tp = DataContext as TabPanelCollection;
          if (tp != null)
          {
            _keepIconCache = tp.IsHostedSidebarView || (Rhino.UI.CommandPanels.UseEtoCommandUI && tp.IsSideBar);
          }
          else
          {
            _keepIconCache = false;
          }
        }
        return _keepIconCache.Value;
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      // Skips layout while hidden or not yet loaded; the next size change or load after that lays
      // the items out.
      if (Loaded && Visible)
      {
        RecalcLayout();
      }
      base.OnSizeChanged(e);
    }
    protected override void OnDragDrop(DragEventArgs e)
    {
      base.OnDragDrop(e);
      Controller.OnDragDrop(e, null);
    }
    protected override void OnDragEnter(DragEventArgs e)
    {
      base.OnDragEnter(e);
      // Drag enter and drag over share one handler, which decides the drop effect from the
      // controller.
      ToolBarControlItemDragData.OnDragging(e, Controller);
    }
    protected override void OnDragOver(DragEventArgs e)
    {
      base.OnDragOver(e);
      ToolBarControlItemDragData.OnDragging(e, Controller);
    }
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      // Right-button down is marked handled only inside a tab panel collection, matching the check
      // OnMouseUp makes before it shows the options form.
      if (e.Buttons == MouseButtons.Alternate && TabPanelUtilities.GetCollection(this) != null)
      {
        e.Handled = true;
      }
    }
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (e.Buttons == MouseButtons.Alternate)
      {
        var collection = TabPanelUtilities.GetCollection(this);
        if (collection != null)
        {
          e.Handled = true;
          // The options form appears only if the button is released inside the control's bounds
          // and the collection isn't a sidebar.
          if (RectangleF.FromSides(0, 0, Width, Height).Contains(e.Location))
          {
            if (!collection.State().Collection.IsSideBar)
            {
              TabPanelCollectionNavigationOptionsForm.Display(this, collection.State(), false, e.Location);
            }
          }
        }
      }
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);
      HandleMouseWheel(e);
    }

    /// <summary>
    /// Passes the wheel event to the first TabControl found under this control's grandparent; does
    /// nothing if there is no grandparent or no TabControl.
    /// </summary>
    public void HandleMouseWheel(MouseEventArgs e)
    {
      var mainTabPanel = Parent?.Parent?.FindChild<TabControl>(null);
      mainTabPanel?.HandleMouseWheel(e);
    }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
      base.OnMouseDoubleClick(e);

      // Walks up to the nearest TabPanelDockBarFloatingForm. It then resizes the form for the
      // first ToolBarControl directly among the form's children, which need not be this control.
      // Only that nearest form is handled.
      for (Container p = this.Parent; p != null; p = p.Parent)
      {
        if (p is TabPanelDockBarFloatingForm form)
        {
          ToolBarControl content = null;
          Size contentSize = Size.Empty;
          foreach (Control child in form.Children)
          {
            content = child as ToolBarControl;
            if (content != null)
            {
              contentSize = content.ClientSize;
              break;
            }
          }

          if (content == null)
          {
            return;
          }

          // The content's current width is passed as fitWidth, so the wrapped layout keeps roughly
          // the width the user sees now.
          Size recommendedSize = content.ComputeSizeToContent(contentSize.Width);
          if (recommendedSize.IsEmpty)
          {
            return;
          }

          Size current = form.ClientSize;
          // The differences are the form's chrome around the content. For example, a 300x200 form
          // client area around 290x180 content gives 10x20; a recommended 160x240 then becomes a
          // 170x260 target.
          int wdiff = current.Width - contentSize.Width;
          int hdiff = current.Height - contentSize.Height;

          Size target = recommendedSize;
          target.Width += wdiff;
          target.Height += hdiff;
          AnimateResize(form, form.ClientSize, target, 200);

          return;
        }
      }
    }
    /// <summary>
    /// Steps the size toward the target with an ease-out curve. For the 200 ms used here, the
    /// interval is 200/30 = 6 ms by integer division, so elapsed runs 6, 12, … 204 over 34 steps.
    /// The last step gives t = 1.02, which is why the exact target is assigned after the loop.
    /// </summary>
    private async void AnimateResize(Form form, Size startSize, Size targetSize, int duration)
    {
      int steps = 30;
      int interval = duration / steps;
      double elapsed = 0;

      while (elapsed < duration)
      {
        elapsed += interval;
        double t = elapsed / duration;
        double easedProgress = EaseOutQuad(t);

        int newWidth = (int)(startSize.Width + (targetSize.Width - startSize.Width) * easedProgress);
        int newHeight = (int)(startSize.Height + (targetSize.Height - startSize.Height) * easedProgress);

        form.ClientSize = new Size(newWidth, newHeight);
        await Task.Delay(interval);
      }

      // Ensure final size is exactly as expected
      form.ClientSize = targetSize;
    }

    // Quadratic ease-out function for smooth transition
    private double EaseOutQuad(double t)
    {
      // Fast at first and slowing near the end: t = 0.5 gives 0.75, and t = 1 gives 1.
      return t * (2 - t);
    }

    public void RecalcLayout()
    {
      // Invoke to main thread if needed.
      if (PlatformServiceProvider.Service.InvokeRequired(this))
      {
        // Off the UI thread, the layout is queued and this call returns before it happens.
        Application.Instance.AsyncInvoke(() =>
          {
            RecalcLayoutWorker();
          });

        return;
      }

      RecalcLayoutWorker();
    }

    private void RecalcLayoutWorker()
    {
      // Rectangles are computed from the control's current Size; the chevron is placed during this
      // call, not in the loop below.
      CalculateItemRectanglesFlowLayout(Size);

      SuspendLayout();
      foreach (Control child in Children)
      {
        if (child is ToolBarControlItem item)
        {
          // Items the layout emptied because they didn't fit are hidden here; the chevron menu
          // shows them instead.
          if (item.Rectangle.IsEmpty)
          {
            item.Visible = false;
          }
          else
          {
            this.Move(item, item.Rectangle.TopLeft);
            item.Visible = true;
          }
        }
      }
      ResumeLayout();
    }

    /// <summary>
    /// Reading this property creates the chevron hidden and adds it as a child. Every layout pass
    /// reads it, so it exists after the first layout.
    /// </summary>
    ChevronDrawable Chevron
    {
      get
      {
        if (null == _chevron)
        {
          _chevron = new ChevronDrawable
          {
            Visible = false
          };
          Add(_chevron, 0, 0);
          _chevron.Clicked += OnChevronClicked;
        }
        return _chevron;
      }
    }

    void OnChevronClicked(object sender, MouseEventArgs e)
    {
      // Only opens when some items are hidden and the control is still alive.
      if(_hiddenItems.Count > 0 && !IsDisposed) //RH-87012
      {
        // The previous menu and its icons are disposed before a fresh menu is built from the
        // current _hiddenItems.
        DisposeOfChevronIcons();
        _chevronMenu?.Dispose();
        _chevronMenu = new ContextMenu();
        foreach(var item in _hiddenItems)
        {
          AddHiddenItemToContextMenu(_chevronMenu, item.Controller);
        }
        // When the menu closes, its icons and the menu itself are disposed and the field is reset,
        // so every click starts clean.
        _chevronMenu.Closed += (s,e1) =>
        {
          DisposeOfChevronIcons();
          _chevronMenu?.Dispose();
          _chevronMenu = null;
        };
        // Opens at the chevron's top-right corner, in chevron coordinates.
        _chevronMenu.Show(Chevron, (PointF)new Eto.Drawing.Point(Chevron.Width, 0));
      }
    }

    /// <summary>
    /// Drains the queue, so each icon is disposed once however many times this runs.
    /// </summary>
    private void DisposeOfChevronIcons()
    {
      while (_chevronIconsToDispose.TryDequeue(out Icon icon))
      {
        icon.Dispose();
      }
    }

    /// <summary>
    /// A menu entry for one hidden button. The controller is kept in Tag, and a click runs the
    /// item's script as a primary click relative to the chevron.
    /// </summary>
    class ChevronButtonItem : ButtonMenuItem
    {
      public ChevronButtonItem(ConcurrentQueue<Icon> icons, Control chevron, ToolBarItemController item)
      {
        // Text falls back in order: button text, left macro menu text, right macro menu text, then
        // the item's Text; it may still end up null.
        string text = item.ButtonTextString;
        if (string.IsNullOrWhiteSpace(text))
        {
          if(item?.LeftMacro?.Macro != null)
          {
            text = item.LeftMacro.Macro.MenuText;
          }
          else if (item?.RightMacro?.Macro != null)
          {
            text = item.RightMacro.Macro.MenuText;
          }
          if(string.IsNullOrEmpty(text)) //Nearly 70 buttons have this issue.
          {
            text = item?.Text?.Text;
          }
        }
        Text = text;
        Chevron = chevron;
        Tag = item;
        Image = GetIcon(icons, item);
      }

      /// <summary>
      /// Builds the icon from the left macro, or else the right macro, at tab icon size in the
      /// current theme. Each new icon is queued so its owner disposes it; the result is null when
      /// there is no item or no macro.
      /// </summary>
      public static Icon GetIcon(ConcurrentQueue<Icon> icons, ToolBarItemController item)
      {
        if(item == null)
        {
          return null;
        }
        //Make sure that the chevron icons are of the same theme as the toolbar.
        bool darkMode = HostUtils.RunningInDarkMode;

        var macro = item.LeftMacro.Macro ?? item.RightMacro.Macro;
        if (macro == null)
        {
          return null;
        }
        var icon = macro.CreateIcon(Drawing.TabIconSize, darkMode);
        if(icon != null)
        {
          icons.Enqueue(icon);
        }
        return icon;
      }

      protected override void OnClick(EventArgs e)
      {
        base.OnClick(e);
        ToolBarControlItem.RunScript(Chevron, ToolBarItem, MouseButtons.Primary);
      }
      public ToolBarItemController ToolBarItem => Tag as ToolBarItemController;
      public Control Chevron { get; }
    }

    /// <summary>
    /// Adds one hidden item to a menu. A linked toolbar becomes a submenu that is filled on its
    /// first opening; the empty check stops reopening from adding duplicates. Recursion passes the
    /// submenu, so nested linked toolbars nest further. Other items become ChevronButtonItems,
    /// added only when they have non-blank text or an image.
    /// </summary>
    private void AddHiddenItemToContextMenu(Menu menu, ToolBarItemController item)
    {
      SubMenuItem subMenu;
      ToolBarController subToolBar = item.LinkedToolBar.ToolBar;
      if (subToolBar != null)
      {
        subMenu = new SubMenuItem
        {
          Text = subToolBar.Text?.Text,
          Image = ChevronButtonItem.GetIcon(_chevronIconsToDispose, item),
          Tag = subToolBar
        };
        subMenu.Opening += (s, e) =>
        {
          if (s is SubMenuItem menuItem)
          {
            if (menuItem.Items.Count < 1)
            {
              if (menuItem.Tag is ToolBarController subToolbar)
              {
                foreach (var subItem in subToolbar)
                {
                  // Adds into the captured subMenu, which is the same object as menuItem.
                  AddHiddenItemToContextMenu(subMenu, subItem);
                }
              }
            }
          }
        };

        if (menu is ContextMenu ctx)
        {
          ctx.Items.Add(subMenu);
        }
        else if (menu is SubMenuItem sub)
        {
          sub.Items.Add(subMenu);
        }
      }
      else
      {
        if(menu is ContextMenu ctx)
        {
          if(item.IsSeparator)
          {
            if (ctx.Items.Count > 0) //Don't put a separator at the beginning of the list
            {
              ctx.Items.AddSeparator(0);
            }
          }
          else
          {
            var buttonItem = new ChevronButtonItem(_chevronIconsToDispose, Chevron, item);
            // An entry with neither text nor image is dropped; any icon it made is still queued
            // and disposed with the rest.
            if (!string.IsNullOrWhiteSpace(buttonItem.Text) || buttonItem.Image != null) 
            ctx.Items.Add(buttonItem);
          }
        }
        else if(menu is SubMenuItem sub)
        {
          if (item.IsSeparator)
          {
            if (sub.Items.Count > 0)
            {
              sub.Items.AddSeparator(0);
            }
          }
          else
          {
            var buttonItem = new ChevronButtonItem(_chevronIconsToDispose, Chevron, item);
            if (!string.IsNullOrWhiteSpace(buttonItem.Text) || buttonItem.Image != null) { 
            sub.Items.Add(buttonItem);
            }
          }
        }
      }
    }

    /// <summary>
    /// Twice the chevron icon's width, one button tall.
    /// </summary>
    Eto.Drawing.Size ChevronButtonSize => new Size(Drawing.ChevronIcon.Width * 2, Drawing.ToolBarButtonSize.Height);
    private enum FillMode
    {
      SingleRowWithSeparators,
      SingleColumnWithSeparators,
      FlowNoSeparators
    }

    /// <summary>
    /// Lays the items out in a single row, a single column or a flow,
    /// depending on <see cref="ForceSingleColumn"/> and the separators,
    /// and hides the items that don't fit behind the chevron.
    /// Sets the rectangle for each item.
    /// </summary>
    /// <param name="clientSize">Size of the client area to fill. Must be non-null size with at least one positive dimension.</param>
    private void CalculateItemRectanglesFlowLayout(Size clientSize)
    {
      //We're going to recalculate, clear the first.
      _hiddenItems.Clear();

      // Counts only item children; the chevron is a separate control and is left out.
      int item_count = 0;

      foreach (Control child in Children)
      {
        if (child is ToolBarControlItem)
        {
          item_count++;
        }
      }

      // Avoid an infinite loop.
      if (item_count < 1 || clientSize.IsEmpty || clientSize.Width < 1 || clientSize.Height < 1)
      {
        // Nothing can be placed, so every item is emptied and RecalcLayoutWorker hides them all.
        // _hiddenItems stays empty and the chevron is left as it was.
        foreach (Control child in Children)
        {
          if (child is ToolBarControlItem item)
          {
            item.Empty();
          }
        }

        return;
      }

      // Compute the size of the largest item.

      List<(ToolBarControlItem, Size)> itemSizes = new List<(ToolBarControlItem, Size)>();
      Size maxItemSize = new Size();
      int separatorCount = 0;
      // Uses the control's real ClientSize, not the parameter. At two or more button heights, text
      // buttons are snapped to whole button widths.
      bool gridFitText = ClientSize.Height >= Drawing.ToolBarButtonSize.Height * 2;
      Font font = EtoFonts.NormalFont;

      foreach (Control child in Children)
      {
        if (child is ToolBarControlItem item)
        {
          Size itemSize = Size.Empty;
          if (item.IsSeparator)
          {
            separatorCount++;
            // Separators measure as empty, so they never raise maxItemSize and the mode test below
            // can recognise them.
            itemSize = Size.Empty;
          }
          else
          {
            itemSize = ToolBarItemSize(font, item, gridFitText);
          }

          itemSizes.Add((item, itemSize));

          if (maxItemSize.Width < itemSize.Width)
            maxItemSize.Width = itemSize.Width;
          if (maxItemSize.Height < itemSize.Height)
            maxItemSize.Height = itemSize.Height;
        }
      }

      // Flow is the default; with separators present, a packing pass over the non-separator items
      // decides whether a single row or a single column is enough.
      FillMode mode = FillMode.FlowNoSeparators;

      if (ForceSingleColumn)
      {
        mode = FillMode.SingleColumnWithSeparators;
      }
      else
      {
        if (separatorCount > 0)
        {
          // See the comment in ToolbarItemThemeProvider::CalculateItemRectanglesFlowLayout
          // for a broader explanation of the algorithm used here, as well as caveats.
          bool needs_multiple_rows = false;
          bool needs_multiple_columns = false;
          int cellPositionWithinRow = 0;
          // Despite its name, this sums row heights in pixels, starting from the first item's
          // height.
          int rowNumber = -1;

          foreach (var item in itemSizes)
          {
            Size itemSize = item.Item2;

            // Skip separators in this test.
            if (itemSize.IsEmpty)
              continue;

            if (needs_multiple_columns && needs_multiple_rows)
            {
              // Escape early if we know we can't use the single row or single column
              // layout algorithms.
              break;
            }

            if (-1 == rowNumber)
            {
              rowNumber = itemSize.Height;
            }

            // For example, four 30x30 buttons in a 100x30 control: the first three fit at x 0, 30
            // and 60, which sets multiple columns. The fourth wraps, and 30+30 > 30 breaks the
            // loop, so a single row is chosen. With a height of 100 the wrap also sets multiple
            // rows, the next check sees both flags and exits, and flow stays.
            if (cellPositionWithinRow + itemSize.Width <= clientSize.Width)
            {
              if (cellPositionWithinRow > 0)
              {
                needs_multiple_columns = true;
              }
              cellPositionWithinRow += itemSize.Width;
            }
            else
            {
              rowNumber += itemSize.Height;
              if (rowNumber > clientSize.Height)
              {
                break;
              }
              cellPositionWithinRow = 0;
              needs_multiple_rows = true;
            }
          }

          // If neither flag is set, as with a single button, the mode stays FlowNoSeparators.
          if (needs_multiple_columns && !needs_multiple_rows)
          {
            mode = FillMode.SingleRowWithSeparators;
          }

          if (needs_multiple_rows && !needs_multiple_columns)
          {
            mode = FillMode.SingleColumnWithSeparators;
          }
        }

        if (mode != FillMode.FlowNoSeparators)
        {
          // We're going to lay things out in a single row or column.
          // RH-52955: Separators seem too wide. For now, force them to
          // be skinny. (Image panels are normally contorted so that
          // all the tools are wider than they are tall, meaning a
          // a non-skinny separator is wider than half the tools.
          // However, we should really consider using getDpi... at
          // some point to give these more pixel.

          Size separatorSize = new Size();
          // In row mode, a separator is a thin vertical bar as tall as the tallest item. In column
          // mode, it is a thin horizontal bar spanning all the columns that fit.
          int separatorWidth = (mode == FillMode.SingleRowWithSeparators)
                                ? ToolBarControlItem.SeparatorWidth
                                : maxItemSize.Width;

          if (mode == FillMode.SingleColumnWithSeparators)
          {
            // We know a single column will work, see how many we can use
            // without losing any items.

            int numCols = clientSize.Width / maxItemSize.Width;
            if (numCols < 1)
            {
              numCols = 1;
            }
            // For example, 100 pixels wide with 30-pixel items gives 3 columns and a 90-pixel
            // separator; a control narrower than one item still gets one column.
            separatorWidth = maxItemSize.Width * numCols;
          }
          separatorSize.Width = separatorWidth;
          separatorSize.Height = (mode == FillMode.SingleColumnWithSeparators)
                                  ? ToolBarControlItem.SeparatorWidth : maxItemSize.Height;

          // Only separators are resized here; in flow mode they keep their empty size.
          for(int i = 0; i<itemSizes.Count; i++)
          {
            var item = itemSizes[i].Item1;
            if (item != null && item.IsSeparator)
            {
              itemSizes[i] = (item, separatorSize);
            }
          }
        }
      }

      // Size them all appropriately.

      int xpos = 0, ypos = 0;
      List<Rectangle> positions = new List<Rectangle>();
      // At least the tallest item's height, so a control shorter than one button still places its
      // first row.
      int heightToUse = Math.Max(maxItemSize.Height, clientSize.Height); // Keep item heights.

      foreach (var pair in itemSizes)
      {
        ToolBarControlItem item = pair.Item1;
        Size itemSize = pair.Item2;
        if (itemSize.IsEmpty)
        {
          // An empty size here is a flow-mode separator. It gets the row height and keeps zero
          // width, so it takes no horizontal space.
          itemSize.Height = maxItemSize.Height;
        }

        Rectangle r = new Rectangle(xpos, ypos, itemSize.Width, itemSize.Height);

        // In single row or single column mode, always put dividers on their
        // own row or column. Otherwise, if the divider still fits on the
        // current line, let it share the row with its neighbours.

        if (positions.Count > 0)
        {
          // In column mode every item after the first moves below the previous one; otherwise an
          // item wraps when its right edge passes the client width. A new line starts at the last
          // rectangle's bottom, so its top follows the previous item's height.
          if (mode == FillMode.SingleColumnWithSeparators || r.Right > clientSize.Width)
          {
            Rectangle lastrect = positions.Last();
            xpos = 0;
            ypos = lastrect.Bottom;
            r.Location = new Point(xpos, ypos);
          }
        }
        else if (item.IsSeparator && mode == FillMode.SingleColumnWithSeparators)
        {
          xpos = 0;
          ypos = positions.Count > 0 ? positions[positions.Count - 1].Bottom : 0;
          r.Location = new Point(xpos, ypos);
          ypos += itemSize.Height;
        }

        // The next item starts at this item's right edge unless it wraps.
        xpos = r.Right;

        // Clip off items that would be positioned outside our allotted
        // space. Note this won't help with, for example, a height-tall
        // separator item that aligns such that part of it should be
        // visible; but the horizontal scrollbar will be visible for that,
        // and who cares about half a separator.

        if (r.Bottom > heightToUse)
          break;

        // Only items that pass the height check get a rectangle, so positions.Count is the index
        // of the first unplaced item in itemSizes.
        item.SetRect(r);
        positions.Add(r);
      }

      // Decide whether to show the '>>' Chevron control, adding it to the list of child controls if so.

      // Only do that if we're packing our tools in side-by-side, though.
      bool sideBar = true; // Thanks to Undocking.
      // Stays true only when every placed rectangle starts at a different top than the one before
      // it, meaning one item per row, as in a vertical strip.
      int tlpos = -1;
      for (int i = 0; i < positions.Count; i++)
      {
        if (positions[i].Top == tlpos)
        {
          sideBar = false;
          break;
        }

        tlpos = positions[i].Top;
      }

      if (itemSizes.Count > positions.Count)
      {
        // We're about to hide some items because there's no room to show them.
        var buttonSize = ChevronButtonSize;
        // If nothing was placed, the chevron goes to the bottom-right corner with a 1-pixel
        // margin.
        var chevPoint = new Point(Width - buttonSize.Width-1, Height - buttonSize.Height-1);

        if (positions.Count > 0)
        {
          var prevRect = positions.Last();
          // If the chevron fits after the last placed item, it goes there. Otherwise the last placed
          // item is emptied and added to the hidden items.
          if (prevRect.Right + buttonSize.Width <= Width)
          {
            // For example, with a width of 100, a last item ending at x 80 and a 16-pixel chevron,
            // 96 ≤ 100, so the chevron sits right after that item.
            Chevron.Height = prevRect.Height;
            chevPoint = prevRect.TopRight;
          }
          else
          {
            // Items are placed in order, so this is the last placed item; it gives up its slot to
            // the chevron.
            var item = itemSizes[positions.Count - 1].Item1;
            if(item != null)
            {
              Chevron.Height = item.Rectangle.Height;
              chevPoint = item.Rectangle.TopLeft;
              item.Empty();
              _hiddenItems.Add(item);
            }
          }
        }

        Move(Chevron, chevPoint);
        Chevron.Visible = true;

        // The rest of the unplaced items are emptied. When the last placed item was displaced, it
        // comes first in _hiddenItems, ahead of these.
        for (int i = positions.Count; i < itemSizes.Count; i++)
        {
          var item = itemSizes[i].Item1;
          if (item != null)
          {
            item.Empty();
            _hiddenItems.Add(item);
          }
        }
      }
      else
      {
        // Reading Chevron here creates it, hidden, if it didn't exist yet.
        Chevron.Visible = false;
      }

      //RH-50595 - Size items in the row to align with the largest enough to contain all of its text
      int unadjustedWidth = Drawing.ToolBarButtonSize.Width;
      // In a vertical strip, items wider than one button but narrower than the widest are
      // stretched to the widest width so text buttons line up. For example, with a 28-pixel button
      // and a widest item of 80, a 50-pixel item becomes 80 and a 28-pixel icon button stays.
      // Items on the chevron's row are left alone.
      if (sideBar && maxItemSize.Width > unadjustedWidth)
      {
        int chevronY = -1;
        if (Chevron.Visible)
        {
          chevronY = Chevron.Location.Y;
        }
        foreach (Control child in Children)
        {
          if (child is ToolBarControlItem item &&
            !item.Controller.IsSeparator)
          {
            Rectangle r = item.Rectangle;
            // Don't adjust the widths of items hitting the resizers
            // or full-width buttons (like on Toolbar Color)
            if (r.Width > unadjustedWidth && r.Width < maxItemSize.Width && r.Top != chevronY)
            {
              r.Width = maxItemSize.Width;
              item.SetRect(r);
            }
          }
        }
      }
    }

    /// <summary>
    /// Linear search by reference; returns null when no child wraps the given controller.
    /// </summary>
    public ToolBarControlItem FromToolBarItemController(ToolBarItemController itemController)
    {
      if (itemController == null)
      {
        return null;
      }

      foreach (Control child in Children)
      {
        if (child is ToolBarControlItem item)
        {
          if (item.Controller == itemController)
          {
            return item;
          }
        }
      }
      return null;
    }
    
    /// <summary>
    /// Starts at one button. Text styles widen it: BitmapAndText adds the padded text width plus 2,
    /// and Text alone takes the wider of text and button. The height always stays one button.
    /// </summary>
    Size ToolBarItemSize(Font font, ToolBarControlItem item, bool gridFitText)
    {
      if (item == null)
        return Size.Empty;

      Size unit = Drawing.ToolBarButtonSize;
      Size rc = unit;
      if (ItemWillDisplayText(item)) //Add Text Width
      {
        string buttonText = item.ButtonTextString;
        if (!string.IsNullOrEmpty(buttonText))
        {
          SizeF textSize = font.TextSize(buttonText);
          // Add a bit of padding, since our font metrics can be off
          textSize.Width += 4;

          if (ToolBarItemDisplayStyle(item) == ItemDisplayStyle.BitmapAndText)
          {
            rc.Width += (int)Math.Round(textSize.Width + 2);
          }
          else if (textSize.Width > rc.Width)
          {
            rc.Width = (int)Math.Round(textSize.Width);
          }
          // Automatically grid fit text buttons - RH-53675
          if (gridFitText)
          {
            // Grid fit with a 28-pixel unit: 85 leaves 1, so the width drops to 84; 95 leaves 11,
            // so it grows to 95 + 17 = 112.
            int additionalWidth = rc.Width % unit.Width;
            if (additionalWidth < 3)
            {
              rc.Width -= additionalWidth;
            }
            else
            {
              rc.Width = rc.Width + (Drawing.ToolBarButtonSize.Width - additionalWidth);
            }
          }

          if (rc.Width > ClientSize.Width)
          {
            // Capped at the client width, but never below one button.
            rc.Width = Math.Max(Drawing.ToolBarButtonSize.Width, ClientSize.Width);
          }
        }
      }

      return rc;
    }

    /// <summary>
    /// Returns a size that fits all non-separator items. The value named rows is the number of
    /// items per line, since a line closes once it holds that many. Without fitWidth, 10 items give
    /// round(√10) = 3 columns and 4 rows; because 4 &lt; 6, that becomes 2 columns of 5, so two
    /// lines of 5.
    /// </summary>
    public Size ComputeSizeToContent(int fitWidth, int spacing = 0)
    {
      var controller = Controller;
      if (controller == null)
      {
        return Size.Empty;
      }
      int item_count = 0;

      foreach (Control child in Children)
      {
        if (child is ToolBarControlItem item)
        {
          if (!item.IsSeparator)
          {
            item_count++;
          }
        }
      }

      // Calculate layout of items into a grid which is as close to a square as possible.
      int columns = Math.Max(1, (int)Math.Round(Math.Sqrt(item_count)));
      int rows = (int)Math.Ceiling((double)item_count / (double)columns);

      // If the grid is too horizontal, use less columns and more rows instead
      // so things don't get too wide.
      if (rows < 6 && columns > 1)
      {
        columns--;
        rows = (int)Math.Ceiling((double)item_count / (double)columns);
      }

      Size unit = Drawing.ToolBarButtonSize;
      Font font = EtoFonts.NormalFont;
      bool fitToSpace = fitWidth > 0;

      if (fitToSpace)
      {
        // RH-36109: Line wrap toolbars.

        int x = fitWidth;
        int units = 0, sumw = 0;

        foreach (Control child in Children)
        {
          if (child is ToolBarControlItem item)
          {
            if (item.IsSeparator)
              continue;

            var size = ToolBarItemSize(font, item, true);
            if (size.Width < unit.Width)
            {
              size.Width = unit.Width;
            }
            sumw += size.Width;
            if (sumw <= x)
            {
              units++;
            }
          }
        }

        // There has to be at least column for things to work.
        if (units < 1)
        {
          units = 1;
        }
        // For example, with fitWidth 100 and 28-pixel items, the running sums 28, 56 and 84 fit
        // and 112 doesn't. That gives 3 per line, and columns = ceil(10/3) = 4.
        rows = units;
        columns = (int)Math.Ceiling((double)item_count / (double)rows);
      }

      // For really short toolbars, put all the items in a single line.

      if (item_count < 4 && !fitToSpace)
      {
        // Without a fit width, fewer than 4 items all go on one line.
        columns = 1;
        rows = item_count;
      }

      Size rc = Size.Empty;
      int one_line_count = 0;

      Size sum = Size.Empty;
      // Starts at -1 so that after the increment it is the zero-based index among the item
      // children. A final partial line closes when it reaches Controller.Count - 1.
      int uncomputed_children = -1;
      foreach (Control child in Children)
      {
        if (child is ToolBarControlItem item)
        {
          uncomputed_children++;
          if (item.IsSeparator)
          {
            // Separators count only when fitting to a width: 6 pixels of height when lines hold
            // one item, or 6 pixels of line width when there is one column.
            if (fitToSpace)
            {
              if (rows == 1)
              {
                rc.Height += 6;
              }
              else if (columns == 1)
              {
                sum.Width += 6;
              }
            }
          }
          else
          {
            var size = ToolBarItemSize(font, item, true);
            if (size.Width < unit.Width)
            {
              size.Width = unit.Width;
            }
            sum.Width += size.Width;
            sum.Height = Math.Max(sum.Height, size.Height);

            one_line_count++;
            // End of the current row after we add this item?
            if ((one_line_count == rows) || (uncomputed_children == (controller.Count - 1)))
            {
              // The result is as wide as the widest line and as tall as all line heights added
              // together.
              rc.Width = Math.Max(rc.Width, sum.Width);
              rc.Height += sum.Height;

              sum = Size.Empty;
              one_line_count = 0;
            }
          }
        }
      }

      // Add spacing around the client area.
      rc.Width += ((rows - 1) * spacing);
      rc.Height += ((columns - 1) * spacing);
      return rc;
    }

    /// <summary>
    /// The toolbar-wide style, or Bitmap when there is no controller.
    /// </summary>
    private ItemDisplayStyle ToolBarItemItemDisplayStyle => Controller?.ItemDisplayStyle ?? ItemDisplayStyle.Bitmap;

    /// <summary>
    /// An item inherits the toolbar's style unless its controller says otherwise. An item whose
    /// icon is the error image but that has text is switched to Text, so it doesn't show only the
    /// error image. A null item gives Bitmap.
    /// </summary>
    private ItemDisplayStyle ToolBarItemDisplayStyle(ToolBarControlItem item)
    {
      ItemDisplayStyle theDisplayStyle = ItemDisplayStyle.Bitmap;
      if (null != item)
      {
        if (item.Controller?.DisplayModeFromParent ?? true)
          theDisplayStyle = ToolBarItemItemDisplayStyle;
        else
          theDisplayStyle = item.Controller.DisplayStyle;

        if (theDisplayStyle != ItemDisplayStyle.Text
                && !string.IsNullOrWhiteSpace(item.ButtonTextString)
                && item.Icon == ToolBarControlItem.ErrorImage)
        {
          theDisplayStyle = ItemDisplayStyle.Text;
        }
      }

      return theDisplayStyle;
    }

    bool ItemWillDisplayText(ToolBarControlItem item)
    {
      bool rc = false;
      // Separators never show text, so their width always stays at one button.
      if(item != null && (!item.Controller.IsSeparator))
      {
        ItemDisplayStyle displayStyle = ToolBarItemDisplayStyle(item);
        rc = (displayStyle == ItemDisplayStyle.BitmapAndText ||
             displayStyle == ItemDisplayStyle.Text);
      }
      return rc;
    }

    #region Misc Events
    /// <summary>
    /// Internal raisers let other types in this assembly fire these events with this control as the
    /// sender.
    /// </summary>
    internal void OnWillShowFlyOut() => WillShowFlyOut?.Invoke(this, EventArgs.Empty);
    public event EventHandler WillShowFlyOut;
    internal void OnDidShowFlyOut() => DidShowFlyOut?.Invoke(this, EventArgs.Empty);
    public event EventHandler DidShowFlyOut;
    internal void OnFlyOutDidClose() => FlyOutDidClose?.Invoke(this, EventArgs.Empty);
    public event EventHandler FlyOutDidClose;
    internal void OnWillRunScript(RunScriptEventArgs e) => WillRunScript?.Invoke(this, e);
    public event EventHandler<RunScriptEventArgs> WillRunScript;
    internal void OnDidRunScript(RunScriptEventArgs e) => DidRunScript?.Invoke(this, e);
    public event EventHandler<RunScriptEventArgs> DidRunScript;

    /// <summary>
    /// Describes a script run: the toolbar item and the macro involved. The constructor is
    /// internal, so only this assembly creates instances.
    /// </summary>
    public class RunScriptEventArgs : EventArgs
    {
      internal RunScriptEventArgs(ToolBarItemController item, MacroController macro)
      {
        Item = item;
        Macro = macro;
      }

      public ToolBarItemController Item { get; }
      public MacroController Macro { get; }
    }
    #endregion
  }
}
