using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Render;
using Rhino.Resources;
using Rhino.Runtime;
using Rhino.UI.Runtime;
using Rhino.UI.TabPanels;
using HostUtils = Rhino.Runtime.HostUtils;

namespace Rhino.UI.RuiIo.Controls
{
  class RuiToolBarControl : PixelLayout, IPanel
  {
    public Guid ToolBarId { get; private set; } = Guid.Empty;
    private ConcurrentQueue<RuiToolBarControlItem> _items = new ConcurrentQueue<RuiToolBarControlItem>();
    private ConcurrentQueue<RuiToolBarControlItem> _hiddenItems { get; } = new ConcurrentQueue<RuiToolBarControlItem>();
    
    public RuiToolBarControl()
    {
      Size = RuiControls.ToolBarButtonSize(false);
    }

    public RuiToolBarControl(RuiToolBar toolBar)
    {
      ToolBarId = toolBar.Id;
      Size = RuiControls.ToolBarButtonSize(false);
      foreach (var kv in toolBar.Collection)
      {
        RuiToolBarControlItem item = new RuiToolBarControlItem(kv.Value);
        _items.Enqueue(item);
        Add(item, 0, 0);
      }
    }

    private bool _cachedDarkModeValue = false;
    private void OnRhinoAppSettingsChanged(object sender, EventArgs e)
    {
      // Act only when the dark-mode state differs from the last value seen.
      if (_cachedDarkModeValue != HostUtils.RunningInDarkMode)
      {
        _cachedDarkModeValue = HostUtils.RunningInDarkMode;
        if (ClearBitmapCache())
          Invalidate();
      }
    }

    /// <summary>
    /// Call when the dark mode changed setting has changed.
    /// </summary>
    private bool ClearBitmapCache()
    {
      bool invalid = false;
      foreach (var item in _items)
      {
        // The |= operator keeps the loop running so every item's cache is cleared. It still
        // reports whether any item had something to clear.
        invalid |= item.ClearIconCache();
      }
      return invalid;
    }

    // IPanel...
    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason)
    {
    }
    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason)
    {
      if (Loaded)
        ClearBitmapCache();
    }
    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument)
    {
      if (Loaded)
        ClearBitmapCache();
    }
    protected override void Dispose(bool disposing)
    {
     base.Dispose(disposing);
    }
    protected override void OnLoadComplete(EventArgs e)
    {
      base.OnLoadComplete(e);
      // Capture the theme before subscribing, so the first settings change is compared against the
      // state at load.
      _cachedDarkModeValue = HostUtils.RunningInDarkMode;
      RhinoApp.AppSettingsChanged += OnRhinoAppSettingsChanged;
    }
    protected override void OnUnLoad(EventArgs e)
    {
      // Unsubscribe before clearing caches, so a settings change cannot trigger work on an
      // unloaded control.
      RhinoApp.AppSettingsChanged -= OnRhinoAppSettingsChanged;
      ClearBitmapCache();
      base.OnUnLoad(e);
    }
    protected override void OnSizeChanged(EventArgs e)
    {
      // Skip layout until the control is loaded and visible. Hidden toolbars do no measuring.
      if (Loaded && Visible)
        RecalcLayout();
      base.OnSizeChanged(e);
    }

    public void RecalcLayout()
    {
      // Layout touches controls, so calls from another thread are posted to the UI thread instead
      // of running inline.
      if (PlatformServiceProvider.Service.InvokeRequired(this))
      {
        Application.Instance.AsyncInvoke(()=> RecalcLayoutWorker());
        return;
      }
      RecalcLayoutWorker();
    }

    private void RecalcLayoutWorker()
    {
      CalculateItemRectanglesFlowLayout(Size);
      SuspendLayout();
      foreach (RuiToolBarControlItem item in _items)
      {
        // Use empty rectangle to hide. Moving items off-screen will
        // still cause size calculations to be done or allocated if they
        // are ever shown again because of changing the VisibleRect
        // server-side. An empty rectangle allows the Eto.Control to remain
        // hidden server-side as well as avoiding memory allocations for
        // bitmaps and performance issues client-side.
        if (item.Rectangle.IsEmpty)
          item.Visible = false;
        else
        {
          // Only the position is set here. Item size is applied through SetRect during the layout
          // calculation.
          Move(item, item.Rectangle.TopLeft); // x,y only
          item.Visible = true;
        }
      }
      ResumeLayout();
    }

    private TabPanels.ChevronDrawable _chevron;

    private TabPanels.ChevronDrawable Chevron
    {
      get
      {
        // The chevron is created and added to the layout on first use only, starting hidden, and
        // is reused afterwards.
        if (_chevron == null)
        {
          _chevron = new TabPanels.ChevronDrawable() { Visible = false };
          Add(_chevron, 0, 0);
          _chevron.Clicked += OnChevronClicked;
        }
        return _chevron;
      }
    }

    private void OnChevronClicked(object sender, MouseEventArgs e)
    {
      if (_hiddenItems.Count > 0)
      {
        // Icons and the menu from any previous opening are released before a new menu is built
        // from the current overflow queue.
        DisposeOfChevronIcons();
        _chevronMenu?.Dispose();
        _chevronMenu = new ContextMenu();
        foreach (var item in _hiddenItems)
        {
          AddHiddenItemToContextMenu(_chevronMenu, item.ToolBarItem);
        }
        // On close, release the icons made for this menu and drop the menu, so the next click
        // rebuilds it.
        _chevronMenu.Closed += (s, e1) =>
        {
          DisposeOfChevronIcons();
          _chevronMenu?.Dispose();
          _chevronMenu = null;
        };
        // The menu opens at the chevron's right edge.
        _chevronMenu.Show(Chevron, new PointF(Chevron.Width, 0));
      }
    }
    private ConcurrentQueue<Icon> _chevronIcons = new ConcurrentQueue<Icon>();
    private void DisposeOfChevronIcons()
    {
      while (true)
      {
        if (!_chevronIcons.TryDequeue(out Icon icon))
          break;
        icon.Dispose();
      }
    }
    private ContextMenu _chevronMenu;

    private void AddHiddenItemToContextMenu(Menu menu, RuiToolBarItem item)
    {
      SubMenuItem subMenu;
      var linkedToolBar = item.LinkedToolBar;
      if (linkedToolBar != null)
      {
        subMenu = new SubMenuItem()
        {
          Text = linkedToolBar.Text?.Text,
          Image = ChevronButtonItem.GetIcon(_chevronIcons, item),
          Tag = linkedToolBar
        };
        // A linked toolbar's submenu is filled lazily on its first opening. The item-count check
        // stops repeat openings from adding duplicates, and nested linked toolbars recurse the
        // same way.
        subMenu.Opening += (s, e) =>
        {
          if (s is SubMenuItem sub)
          {
            if (sub.Items.Count < 1)
            {
              if (sub.Tag is RuiToolBar relatedToolBar)
              {
                foreach (var kv in relatedToolBar.Collection)
                {
                  AddHiddenItemToContextMenu(subMenu, kv.Value);
                }
              }
            }
          }
        };
        if (menu is ContextMenu ctx)
          ctx.Items.Add(subMenu);
        else if (menu is SubMenuItem m1)
          m1.Items.Add(subMenu);
      }
      else
      {
        if (menu is ContextMenu ctx)
        {
          if (item.IsSeparator)
            ctx.Items.AddSeparator();
          else
            ctx.Items.Add(new ChevronButtonItem(_chevronIcons, Chevron, item));
        }
        else if (menu is SubMenuItem m)
        {
          if (item.IsSeparator)
            m.Items.AddSeparator();
          else
            m.Items.Add(new ChevronButtonItem(_chevronIcons, Chevron, item));
        }
      }
    }

    private class ChevronButtonItem : ButtonMenuItem
    {
      public ChevronButtonItem(ConcurrentQueue<Icon> icons, Control chevron, RuiToolBarItem item)
      {
        // Menu text comes from the left macro, then the right macro, then the item's own text if
        // both are null or empty.
        Text = item.LeftMacro?.MenuTextString ?? item?.RightMacro?.MenuTextString;
        if (string.IsNullOrEmpty(Text))
          Text = item?.Text?.Text;
        Chevron = chevron;
        Tag = item;
        Image = GetIcon(icons, item);
      }
      public static Icon GetIcon(ConcurrentQueue<Icon> icons, RuiToolBarItem item)
      {
        // Dark icons are only requested on macOS in dark mode.
        var darkMode = HostUtils.RunningOnOSX && HostUtils.RunningInDarkMode;
        // Prefer the left macro's bitmap, then the right macro's. Every icon created is queued so
        // it can be disposed when the menu closes.
        var icon = ImageResources.CreateEtoIcon(item?.LeftMacro?.BitmapId ?? item?.RightMacro?.BitmapId ?? Guid.Empty, TabPanels.TabPanels.IconSize.Width, TabPanels.TabPanels.IconSize.Height, darkMode);
        if (icon != null)
          icons.Enqueue(icon);
        return icon;
      }
      protected override void OnClick(EventArgs e)
      {
        base.OnClick(e);
        // Overflow entries run the script as a primary click, anchored to the chevron.
        RuiToolBarControlItem.RunScript(Chevron, ToolBarItem, MouseButtons.Primary);
      }
      public RuiToolBarItem ToolBarItem => Tag as RuiToolBarItem;
      public Control Chevron { get; }
    }

    /// <summary>
    /// The chevron is twice the chevron icon's width and one small button tall.
    /// </summary>
    private Size ChevronButtonSize => new Size(TabPanels.TabPanels.ChevronIcon.Width * 2, RuiControls.ToolBarButtonSize(false).Height);

    enum FillMode
    {
      SingleRowWithSeparators,
      SingleColumnWithSeparators,
      FlowNoSeparators,
    }
    private void CalculateItemRectanglesFlowLayout(Size clientSize)
    {
      // Reset the hidden items
      while (_hiddenItems.TryDequeue(out RuiToolBarControlItem hiddenItem)) { }

      int cnt = _items.Count;
      // With no items or no usable area, every item gets an empty rectangle, which
      // RecalcLayoutWorker treats as hidden. The chevron is left as it was.
      if (cnt < 1 || clientSize.IsEmpty || clientSize.Width < 1 || clientSize.Height < 1)
      {
        foreach (var item in _items)
          item.Empty();
        return;
      }

      // Calculate the rectangles...
      Size[] item_sizes = new Size[cnt];
      Size max_item_size = new Size();
      int cntSeps = 0;
      for (int i = 0; i < cnt; i++)
      {
        // Calc Sizes
        var item = _items.ElementAt(i);
        var toolBarItem = item?.ToolBarItem;
        if (toolBarItem != null)
        {
          if (toolBarItem.IsSeparator)
            cntSeps++;
          else
          {
            // Calc base size
            item_sizes[i] = ToolBarItemSize(EtoFonts.NormalFont, item, ClientSize.Height >= RuiControls.ToolBarButtonSize(true).Height * 2);
          }
          // Separators keep an empty size here, so they never raise the maximum width or height.
          if (max_item_size.Width < item_sizes[i].Width)
            max_item_size.Width = item_sizes[i].Width;
          if (max_item_size.Height < item_sizes[i].Height)
            max_item_size.Height = item_sizes[i].Height;
        }
      }

      FillMode fillMode = FillMode.FlowNoSeparators;
      if (cntSeps > 0)
      {
        // Look for special case single row or column with separators
        bool needNewRow = false;
        bool isSingleRow = false;
        int currWidth = 0;
        int currHeight = -1;
        // Walks the non-separator sizes to choose a special layout. If everything fits across the
        // width, it is a single row. If each item wraps and the items still fit in the height, it
        // is a single column. Anything else falls back to flow layout without separator sizing.
        foreach (var itemSize in item_sizes)
        {
          if (itemSize.IsEmpty)
            continue;
          // Once both a row and a wrap have been seen, the layout is neither a single row nor a
          // single column, so stop scanning.
          if (isSingleRow && needNewRow)
            break;// Not a single row or column, break;
          if (-1 == currHeight)
            currHeight = itemSize.Height;
          if (currWidth + itemSize.Width <= clientSize.Width)
          {
            if (currWidth > 0)
              isSingleRow = true;
            currWidth += itemSize.Width;
            continue; // Fit on current column
          }
          // does not fit... check for next column
          currHeight += itemSize.Height;
          // Overflowing the height also ends the scan. The flags as set so far still decide the
          // mode.
          if (currHeight > clientSize.Height)
            break; // Not a single row or column, break;
          currWidth = 0;
          needNewRow = true; // This will cause next iteration to do a general flow layout.
        }
        if (isSingleRow && !needNewRow)
          fillMode = FillMode.SingleRowWithSeparators;
        if (needNewRow && !isSingleRow)
          fillMode = FillMode.SingleColumnWithSeparators;
      }

      // Calc Separator Size... Either the width of a row of flow lay-out
      // items, the width of the largest item in a single column or
      // wrapping with separators, or the height of the largest item in a
      // single row with separators or combination of single row and
      // column with separators..
      if (fillMode != FillMode.FlowNoSeparators)
      {
        Size separatorSize = new Size();
        // A separator is a thin 6-pixel divider along the main axis. It takes the widest item's
        // width in column modes, and the tallest item's height in a row.
        separatorSize.Width = (fillMode != FillMode.SingleRowWithSeparators) ? max_item_size.Width : 6;
        if (fillMode == FillMode.SingleColumnWithSeparators)
        {
          // Strecth separators across to emulate tool-bar visual
          var margin = clientSize.Width - 6;
          // In a single column, the separator stretches to the client width less 6, but never
          // below the widest item. For example, a client 100 wide with items 32 wide gives
          // separators 94 wide.
          if (margin > separatorSize.Width)
            separatorSize.Width = margin;

        }
        separatorSize.Height = (fillMode == FillMode.SingleColumnWithSeparators) ? 6 : max_item_size.Height;

        // Update base sizes of separator items
        for (int i = 0; i < item_sizes.Length; i++)
        {
          if (item_sizes[i].IsEmpty)
          {
            var item = _items.ElementAt(i);
            if (item?.ToolBarItem != null && item.ToolBarItem.IsSeparator)
              item_sizes[i] = separatorSize;
          }
        }
      }

      int x = 0;
      int y = 0;

      List<Rectangle> rects = new List<Rectangle>();
      for (int i = 0; i < cnt; i++)
      {
        var item = _items.ElementAt(i);
        if (item?.ToolBarItem != null)
        {
          Size size = item_sizes[i];

          // Empty Size represents items to be sized normalized same as max item size...
          if (size.IsEmpty)
            size.Height = max_item_size.Height;
          Rectangle rect = new Rectangle(x, y, size.Width, size.Height);
          // Wrap when the right edge reaches the client width. The check on rects.Count means the
          // first item is always placed, even if it is wider than the client.
          if (rects.Count > 0 && rect.Right >= clientSize.Width)
          {
            // Move to next row...
            var prev = rects[rects.Count - 1];
            x = 0;
            y = prev.Bottom;
            rect.Location = new Point(x, y);
          }
          else  if (item.ToolBarItem.IsSeparator && fillMode == FillMode.SingleColumnWithSeparators)
          {
            // Move to next column...
            x = 0;
            y = (rects.Count > 0) ? rects[rects.Count-1].Bottom : 0;
            rect.Location = new Point(x, y);
            y += size.Height;
          }

          x = rect.Right;
          // Stop at the first item whose bottom is clipped. That item and every later one go to
          // the overflow menu below.
          if (rect.Bottom > clientSize.Height)
            break; // Truncate layout based on size and clipping of tool-bar item.
          item.SetRect(rect, ToolBarItemDisplayStyle(item));
          rects.Add(rect);
        }
      }

      // Put remainders in the overflow list displayed in the chevron.
      if (rects.Count < cnt)
      {

        Size chevronSize = ChevronButtonSize;
        // If nothing was placed, the chevron sits in the bottom-right corner, inset by one pixel.
        var chevronLoc = new Point(Width - chevronSize.Width - 1, Height - chevronSize.Height - 1);
        if (rects.Count > 0)
        {
          var rect = rects[rects.Count - 1];
          // The chevron goes right after the last visible item if it fits. Otherwise that item
          // gives up its slot and is queued first, which keeps the menu in toolbar order.
          if (rect.Right + chevronSize.Width <= Width)
          {
            Chevron.Height = rect.Height;
            chevronLoc = rect.TopRight;
          }
          else
          {
            // Move last item over to make room for chevron
            var item = _items.ElementAt(rects.Count - 1);
            Chevron.Height = item.Rectangle.Height;
            chevronLoc = item.Rectangle.TopLeft;
            item.Empty();
            _hiddenItems.Enqueue(item);
          }
        }
        Move(Chevron, chevronLoc);
        Chevron.Visible = true;
        for (int i = rects.Count; i < cnt; i++)
        {
          var item = _items.ElementAt(i);
          item.Empty(); // hide item
          _hiddenItems.Enqueue(item);
        }
      }
      else
        Chevron.Visible = false; 
    }

    private Size ToolBarItemSize(Font font, RuiToolBarControlItem item, bool gridFitText)
    {
      if (item == null)
        return Size.Empty;
      // The toolbar button should be constrained to the button-size, but can also expand
      // if needed to display large text buttons.
      var buttonSize = RuiControls.ToolBarButtonSize(true);
      var size = buttonSize;
      if (ItemWillDisplayText(item))
      {
        string str = item.ButtonTextString;

        if (!string.IsNullOrEmpty(str))
        {
          SizeF textSize = font.MeasureString(str);
          textSize.Width += 4;  // Estimated padding around text...

          // Expand the base size that the text requires
          if (ToolBarItemDisplayStyle(item) == ItemDisplayStyle.BitmapAndText)
            size.Width += (Int32)Math.Round(textSize.Width + 2); // text size plus padding
          else if (textSize.Width > size.Width)   // Only if required...
            size.Width = (Int32)Math.Round(textSize.Width);
          if (gridFitText)
          {
            // Now grid fit the width to an even width.
            var remainder = size.Width % buttonSize.Width;
            if (remainder < 3)
              size.Width -= remainder;
            else
              size.Width += (RuiControls.ToolBarButtonSize(true).Width - remainder);
          }

          // Size no larger than ClientSize
          if (size.Width > ClientSize.Width)
            size.Width = Math.Max(RuiControls.ToolBarButtonSize(true).Width, ClientSize.Width);
        }
      }
      return size;
    }

    private ItemDisplayStyle ToolBarItemItemDisplayStyle => ItemDisplayStyle.Bitmap;

    internal ItemDisplayStyle ToolBarItemDisplayStyle(RuiToolBarControlItem item)
    {
      ItemDisplayStyle style = ItemDisplayStyle.Bitmap;
      if (item != null)
      {
        // A null ToolBarItem or a DisplayModeFromParent of true both take the toolbar-wide style.
        // Only an explicit false uses the item's own style.
        if (item.ToolBarItem?.DisplayModeFromParent != false)
        {
          style = ToolBarItemItemDisplayStyle;
        }
        else
          style = item.ToolBarItem.DisplayStyle;
      }
      return style;
    }

    private bool ItemWillDisplayText(RuiToolBarControlItem item)
    {
      bool display = false;
      if (item != null && !item.ToolBarItem.IsSeparator)
      {
        var displayStyle = ToolBarItemDisplayStyle(item);
        display = displayStyle == ItemDisplayStyle.BitmapAndText || displayStyle == ItemDisplayStyle.Text;
      }
      return display;
    }


    internal virtual void OnWillShowFlyOut()
    {
      WillShowFlyOut?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler WillShowFlyOut;

    internal virtual void OnDidShowFlyOut()
    {
      DidShowFlyOut?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler DidShowFlyOut;


    internal virtual void OnFlyOutDidClose()
    {
      FlyOutDidClose?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler FlyOutDidClose;


    /// <summary>
    /// Base class for WillRunScript and DidRunScript events
    /// </summary>
    public class RunScriptEventArgs : EventArgs
    {
      internal RunScriptEventArgs(RuiToolBarItem item, RuiMacro macro)
      {
        Item = item;
        Macro = macro;
      }

      /// <summary>
      /// The ToolBar item itself that is starting or has completed RunScript.
      /// </summary>
      public RuiToolBarItem Item { get; }
      /// <summary>
      /// The macro that is starting or has completed RunScript.
      /// </summary>
      public RuiMacro Macro { get; }
    }

    /// <summary>
    /// Called when a macro is about to be run.
    /// </summary>
    internal virtual void OnWillRunScript(RunScriptEventArgs e)
    {
      WillRunScript?.Invoke(this, e);
    }

    /// <summary>
    /// The WillRunScript is called *just* before a macro is about to be run. The main
    /// use case is for user feedback when the script execution is not immediate.
    /// <see cref="DidRunScript"/> is called when the macro has finished. The argument
    /// passed to the events lets the subscriber know which button and macro were
    /// involved.
    /// </summary>
    public event EventHandler<RunScriptEventArgs> WillRunScript;

    /// <summary>
    /// Called after a macro has finished RunScript.
    /// </summary>
    internal virtual void OnDidRunScript(RunScriptEventArgs e)
    {
      DidRunScript?.Invoke(this, e);
    }

    /// <summary>
    /// DidRunScript is invoked *just* after a macro has finished running RunScript.
    /// The main use case is primarily to remove user feedback that was invoked with
    /// <see cref="WillRunScript"/>. This event provides subscribers with a <see cref="RunScriptEventArgs"/>
    /// object argument that contains the <see cref="RuiToolBarItem"/>
    /// and <see cref="RuiMacro"/> for which the script was run.
    /// </summary>
    public event EventHandler<RunScriptEventArgs> DidRunScript;
  }
}
