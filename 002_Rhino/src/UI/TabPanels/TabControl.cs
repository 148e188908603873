/*
 * Owner-drawn tab strip for a TabPanelCollection. Each collection item is wrapped in a
 * TabControlItem, and the items are laid out along the dock edge: across at top, bottom or
 * floating, down when docked left or right. The selected tab, icons and text are then drawn.
 * Layout is rebuilt lazily: MakeDirty sets IsDirty and invalidates, then the next OnPaint runs
 * RecalcLayout. RecalcLayout builds each item's Path and moves items that do not fit behind a
 * chevron button, keeping the selected item visible. Clicks select tabs or open the chevron menu,
 * the wheel steps through tabs, and on Windows dragging the empty part of a docked strip starts a
 * dock-bar drag.
 */
using System.Linq;

using trace = System.Diagnostics.Trace;
using syscol = System.Collections;
using System.Collections.Generic;

using Rhino.Resources;
using Eto.Drawing;
using Eto.Forms;

using System;
using Rhino.UI.RuiIo.Controls;

namespace Rhino.UI.TabPanels
{
  class TabControl : Drawable
  {
    /// <summary>
    /// Tabs in display order. Each item caches its Path, which is null while the item is hidden
    /// behind the chevron.
    /// </summary>
    List<TabControlItem> Items { get; } = new List<TabControlItem>();
    private object _itemsLock = new object();

    /// <summary>
    /// Empty when every tab fits; otherwise the overflow button's area at the far end of the strip.
    /// </summary>
    RectangleF _chevronRect = RectangleF.Empty;
    /// <summary>
    /// Rebuilt by each RecalcLayout with the items that do not fully fit, in tab order, for the
    /// chevron menu.
    /// </summary>
    List<TabControlItem> ChevronItems { get; } = new List<TabControlItem>();
    /// <summary>
    /// Empty strip area after the last tab where a press can start a drag; empty unless docked on
    /// Windows with room left.
    /// </summary>
    RectangleF MoveRect { get; set; } = RectangleF.Empty;

    /// <summary>
    /// Set by a primary press inside MoveRect, and cleared when a drag starts or by any other
    /// press.
    /// </summary>
    bool _captionMouseDown;
    PointF _captionMouseDownPoint = PointF.Empty;

    public TabControl(TabPanelCollection controller)
    {
      Controller = controller;
      // Sizing reads Controller's dock location and display style, so Controller must be assigned
      // first.
      CalculateWidthAndHeight();

      BackgroundColor = RuiControls.BackgroundColor;

      CanFocus = true;

      // A selection change only repaints with the existing paths; layout is not marked dirty.
      Controller.SelectionChanged += (s, e) =>
      {
        if (Loaded && Visible)
        {
          Invalidate();
        }
      };

      // The display style changes tab sizes, so the layout must be rebuilt.
      Controller.DisplayStyleChanged += (s, e) => MakeDirty();
    }

    /// <summary>
    /// Thickness across the strip is padding on both sides plus the content: text height, image
    /// height or the larger of both. For example, padding height 3, a 24-pixel image and 15-pixel
    /// text in BitmapAndText give 6 + 24 = 30.
    /// </summary>
    int CalculateTabHeight()
    {
      var size = TabControlItem.ItemPadding;
      int space = size.Height * 2;

      switch (Controller.DisplayStyle)
      {
        case TabControlDisplayStyle.Text:
          return space + (int)LabelFont.MeasureString("Wj").Height;

        case TabControlDisplayStyle.BitmapAndText:
          return space + (int)Math.Max(LabelFont.MeasureString("Wj").Height, ImageSize.Height);
      }

      return space + ImageSize.Height;
    }

    /// <summary>
    /// Thickness goes across the dock edge: height for top, bottom or floating, width for left or
    /// right. The other dimension, -1, is left to the layout.
    /// </summary>
    public void CalculateWidthAndHeight()
    {
      switch (Controller.DockLocation)
      {
        case ControlBarDockLocation.Top:
        case ControlBarDockLocation.Bottom:
        case ControlBarDockLocation.Floating:
          Height = CalculateTabHeight();
          Width = -1; // Auto
          break;
        case ControlBarDockLocation.Left:
        case ControlBarDockLocation.Right:
          Width = CalculateTabHeight();
          Height = -1; // Auto;
          break;
      }
    }

    public static Size ImageSize
    {
      get
      {
        var iconSize = TabPanels.IconSize;
        return new Size(iconSize.Width, iconSize.Height);
      }
    }

    /// <summary>
    /// Paths are dropped on unload, and IsDirty makes the next paint rebuild them.
    /// </summary>
    protected override void OnUnLoad(EventArgs e)
    {
      base.OnUnLoad(e);

      lock (_itemsLock)
      {
        // Clear any paths for gc sake:
        foreach (var item in Items)
        {
          item.Path = null;
        }
        IsDirty = true;
      }
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);

      lock (_itemsLock)
      {
        foreach (var item in Items)
        {
          item.Dispose();
        }
      }
    }

    public TabPanelCollection Controller { get; }

    /// <summary>
    /// Adding does not set IsDirty; the new tab is laid out at the next rebuild.
    /// </summary>
    public void Add(ITabPanelCollectionItem item)
    {
      lock (_itemsLock)
      {
        Items.Add(new TabControlItem(item));
      }
    }

    public void RemoveItem(ITabPanelCollectionItem item)
    {
      // A null item or Guid.Empty id finds no control item, so nothing is removed.
      var controlItem = ControlItemFromId(item?.Id ?? Guid.Empty);
      if (controlItem != null)
      {
        Items.Remove(controlItem);
        controlItem.Dispose();
        MakeDirty();
      }
    }

    /// <summary>
    /// Invalidates only while loaded and visible; otherwise IsDirty waits for the next paint.
    /// </summary>
    internal void MakeDirty()
    {
      IsDirty = true;
      if (Loaded && Visible)
      {
        Invalidate();
      }
    }

    Font LabelFont => Rhino.Runtime.HostUtils.RunningOnOSX ? EtoFonts.SmallFont : EtoFonts.NormalFont;

    /// <summary>
    /// An item fails once the fraction tol of its length passes the edge. With width 100 and a rect
    /// at Left 80, Width 30: tol 0.5 gives 95 and fits, while tol 1.0 gives 110 and fails.
    /// </summary>
    static bool RectangleFits(bool dockedOnTheSide, ref RectangleF rect, float width, float height, float tol = 0.5f)
    {
      if (dockedOnTheSide && rect.Top + rect.Height * tol > height)
      {
        return false;
      }

      if (!dockedOnTheSide && rect.Left + rect.Width * tol > width)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Advances the rect by its own size along the strip: down when docked on a side, right
    /// otherwise.
    /// </summary>
    static void OffsetItemRect(bool dockedOnTheSide, ref RectangleF rect)
    {
      if (dockedOnTheSide)
      {
        rect.Offset(0, rect.Height);
      }
      else
      {
        rect.Offset(rect.Width, 0);
      }
    }

    public TabControlSeparator Separator { get; set; }

    /// <summary>
    /// Walks Items in order, handing paintingRect to MakePath by ref and then advancing it. At the
    /// first tab that does not fit, the chevron is placed at the far end, a selected tab at or
    /// after that point is moved up to the chevron, and the remaining tabs go to ChevronItems.
    /// </summary>
    void RecalcLayout() // Path creation
    {
      lock (_itemsLock)
      {
        ChevronItems.Clear();

        var padSize = TabControlItem.ItemPadding;
        var iconSize = ImageSize;
        var font = LabelFont;

        var dockedOnTheSide = Controller.IsDockedOnSide;

        // One icon plus padding; padding width and height swap when docked on a side because the
        // strip runs vertically.
        var paintingRect = dockedOnTheSide
          ? RectangleF.FromSides(0, 0, padSize.Height * 2 + iconSize.Width, padSize.Width * 2 + iconSize.Height)
          : RectangleF.FromSides(0, 0, padSize.Width * 2 + iconSize.Width, padSize.Height * 2 + iconSize.Height);

        _chevronRect = RectangleF.Empty;

        int selectedIndex = -1;

        for (int i = 0; i < Items.Count; i++)
        {
          var item = Items[i];
          item.MakePath(Controller.DisplayStyle, Controller.DockLocation, font, ref paintingRect);

          if (item.Controller.Id == Controller.SelectedItemId)
          {
            selectedIndex = i;

            if (Separator != null)
            {
              // Gap holds the selected tab's start and end along the strip.
              Separator.Gap = dockedOnTheSide ? new PointF(paintingRect.Top, paintingRect.Bottom) : new PointF(paintingRect.Left, paintingRect.Right);
            }
          }

          // With the default tol of 0.5, a tab still counts as fitting while its midpoint is
          // inside the strip.
          if (!RectangleFits(dockedOnTheSide, ref paintingRect, Width, Height))
          {
            if (dockedOnTheSide)
            {
              // The chevron fills the strip's thickness at its bottom end.
              _chevronRect = RectangleF.FromSides(0.0f, Height - TabPanels.ChevronButtonSize.Height, Width, Height);
            }
            else
            {
              // The chevron fills the strip's height at its right end, with room for the padding.
              _chevronRect = RectangleF.FromSides(Width - TabPanels.ChevronButtonSize.Width - padSize.Height * 2, 0, Width, Height);
            }

            // need to make at least one selected.
            if (selectedIndex < 0 || selectedIndex == i)
            {
              // If the selection has not been met yet, the rest of the list is searched; the loop
              // ends at the first match.
              for (int j = i + 1; selectedIndex < 0 && j < Items.Count; j++)
              {
                if (Items[j].Controller.Id == Controller.SelectedItemId)
                {
                  selectedIndex = j;
                }
              }

              if (selectedIndex >= 0)
              {
                var selectedItem = Items[selectedIndex];

                // A selection that lies before the overflow point has already been laid out where
                // it is, and is left there.
                if (selectedIndex >= i)
                {
                  selectedItem.MakePath(Controller.DisplayStyle, Controller.DockLocation, font, ref paintingRect);

                  var size = paintingRect.Size;
                  var previousRect = paintingRect;

                  if (dockedOnTheSide)
                  {
                    // The selected tab is placed so its far edge meets the chevron: a chevron top
                    // of 200 and a tab 60 high give a top of 140.
                    paintingRect = new RectangleF(new PointF(paintingRect.Left, _chevronRect.Top - size.Height), size);
                    if (paintingRect.Top < 0)
                    {
                      paintingRect.Offset(0, paintingRect.Top);
                    }
                  }
                  else
                  {
                    paintingRect = new RectangleF(new PointF(_chevronRect.Left - size.Width, paintingRect.Top), size);
                    if (paintingRect.Left < 0)
                    {
                      paintingRect.Offset(paintingRect.Left, 0);
                    }
                  }

                  // The path was built at the old position, so it is rebuilt only if the position
                  // moved.
                  if (previousRect != paintingRect)
                  {
                    selectedItem.MakePath(Controller.DisplayStyle, Controller.DockLocation, font, ref paintingRect);
                  }
                  if (Separator != null)
                  {
                    Separator.Gap = dockedOnTheSide ? new PointF(paintingRect.Top, paintingRect.Bottom) : new PointF(paintingRect.Left, paintingRect.Right);
                  }

                  // The relocated tab's near edge becomes the limit, so earlier tabs it covers are
                  // found with full-size fitting (tol 1.0).
                  var farEdge = dockedOnTheSide ? Width : paintingRect.Left;
                  var bottomEdge = dockedOnTheSide ? paintingRect.Top : Height;

                  var missing = new List<int>();
                  // Walks back from the overflow index and stops at the first tab that fits
                  // completely, so only the run the selected tab overlaps is listed.
                  for (int j = i; j >= 0; j--)
                  {
                    RectangleF rect = Items[j].Path.Bounds;

                    if (RectangleFits(dockedOnTheSide, ref rect, farEdge, bottomEdge, 1.0f))
                    {
                      break;
                    }

                    missing.Add(j);
                  }

                  // The list was gathered backwards, so it is reversed to give tab order in the
                  // menu.
                  missing.Reverse();
                  foreach (int j in missing)
                  {
                    ChevronItems.Add(Items[j]);
                  }

                  // Moves the tail loop past the overflow index, which the backward walk has
                  // already handled.
                  ++i;
                }
              }
            }

            // Every later tab except the selected one loses its Path, so it is not painted or hit,
            // and goes to the menu.
            for (; i < Items.Count; i++)
            {
              if (i != selectedIndex)
              {
                var hiddenItem = Items[i];
                hiddenItem.Path = null;
                ChevronItems.Add(hiddenItem);
              }
            }
            break;
          }

          OffsetItemRect(dockedOnTheSide, ref paintingRect);
        }

        // A chevron with no hidden items is not shown.
        if (ChevronItems.Count < 1)
        {
          _chevronRect = RectangleF.Empty;
        }

        MoveRect = RectangleF.Empty;

        // The drag area is only set on Windows while docked, and only when more than 4 pixels
        // remain after the last laid-out rect.
        if (Rhino.Runtime.HostUtils.RunningOnWindows && Controller.IsDocked)
        {
          if (dockedOnTheSide)
          {
            if (paintingRect.Bottom < Height - 4)
            {
              MoveRect = RectangleF.FromSides(0, paintingRect.Top, Width, Height);
            }
          }
          else
          {
            if (paintingRect.Right < Width - 4)
            {
              MoveRect = RectangleF.FromSides(paintingRect.Right, 0, Width, Height);
            }
          }
        }
      }
    }

    internal bool IsDirty { get; set; }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      // Layout is rebuilt here only, so MakeDirty takes effect at the next paint.
      if (IsDirty)
      {
        RecalcLayout();
      }

      var edge = RuiControls.EdgeColor;
      var textColor = RuiControls.TextColor(true);

      // Bitmap style hides text and Text style hides images; any other style draws both.
      bool bitmap = Controller.DisplayStyle != TabControlDisplayStyle.Text;
      bool text = Controller.DisplayStyle != TabControlDisplayStyle.Bitmap;

      // Graphics settings are saved here and restored at the end, so later painting is unaffected.
      var imageInterpolation = e.Graphics.ImageInterpolation;
      var antialias = e.Graphics.AntiAlias;

      e.Graphics.ImageInterpolation = ImageInterpolation.High;
      e.Graphics.AntiAlias = true;

      lock (_itemsLock)
      {
        var font = LabelFont;

        foreach (var item in Items)
        {
          if (item.Path != null)
          {
            // Only the selected tab gets a filled background and outline; the others show just
            // their image and text.
            if (Controller.SelectedItemId == item.Controller.Id)
            {
              e.Graphics.FillPath(RuiControls.BackgroundColor, item.Path);
              e.Graphics.DrawPath(edge, item.Path);
            }

            if (bitmap && item.Image != null)
            {
              e.Graphics.DrawImage(item.Image, item.ImageRectangle);
            }

            if (text && !string.IsNullOrEmpty(item.Controller.LocalizedText))
            {
              switch (Controller.DockLocation)
              {
                case ControlBarDockLocation.Left:
                  // With a -90 degree rotation the x axis points up, so drawing at -TextWidth
                  // makes the text run bottom to top and end at TextLocation.
                  e.Graphics.SaveTransform();
                  e.Graphics.TranslateTransform(item.TextLocation.X, item.TextLocation.Y);
                  e.Graphics.RotateTransform(-90f);
                  e.Graphics.DrawText(font, textColor, -item.TextWidth, 0, item.Controller.LocalizedText);
                  e.Graphics.RestoreTransform();
                  break;
                case ControlBarDockLocation.Right:
                  // With a 90 degree rotation the text runs downward, starting at TextLocation.
                  e.Graphics.SaveTransform();
                  e.Graphics.TranslateTransform(item.TextLocation.X, item.TextLocation.Y);
                  e.Graphics.RotateTransform(90f);
                  e.Graphics.DrawText(font, textColor, 0, 0, item.Controller.LocalizedText);
                  e.Graphics.RestoreTransform();
                  break;
                default:
                  e.Graphics.DrawText(font, textColor, item.TextLocation, item.Controller.LocalizedText);
                  break;
              }
            }
          }
        }

        if (!_chevronRect.IsEmpty)
        {
          e.Graphics.FillRectangle(RuiControls.BackgroundColor, _chevronRect);
          TabPanels.DrawChevron(e.Graphics, _chevronRect);

          // A side-docked chevron gets a line on its top edge; otherwise its left and top edges
          // are outlined.
          if (Controller.IsDockedOnSide)
          {
            e.Graphics.DrawLine(edge, _chevronRect.TopLeft, _chevronRect.TopRight);
          }
          else
          {
            e.Graphics.DrawLines(edge, _chevronRect.BottomLeft, _chevronRect.TopLeft, _chevronRect.TopRight);
          }
        }
      }
      e.Graphics.ImageInterpolation = imageInterpolation;
      e.Graphics.AntiAlias = antialias;
    }

    /// <summary>
    /// Shows the move cursor over MoveRect, and assigns Cursor only when it changes.
    /// </summary>
    private void SetCursor(MouseEventArgs e)
    {
      Cursor cursor = Cursors.Default;
      if (!MoveRect.IsEmpty && MoveRect.Contains(e.Location))
      {
        cursor = Cursors.Move;
      }
      if (Cursor != cursor)
      {
        Cursor = cursor;
      }
    }

    protected override void OnMouseEnter(MouseEventArgs e)
    {
      base.OnMouseEnter(e);
      SetCursor(e);
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      Cursor = Cursors.Default;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      SetCursor(e);

      if (_captionMouseDown)
      {
        // The drag threshold is 10% of the width when docked on a side, or 25% of the height
        // otherwise; a 32-pixel-high strip gives 8 pixels.
        float dragDist = Controller.IsDockedOnSide ? Width * 0.1f : Height * 0.25f;
        if (RuiControls.Distance(_captionMouseDownPoint, e.Location) >= dragDist)
        {
          var mouseDownPtScreen = _captionMouseDownPoint;
          var mousePtScreen = PointToScreen(_captionMouseDownPoint);

          // The press state is cleared before StartDrag, so later moves cannot start a second
          // drag.
          _captionMouseDown = false;
          _captionMouseDownPoint = PointF.Empty;
          TabPanelDockBar.StartDrag(Controller.DockBarId, mouseDownPtScreen, TabPanels.ToOSScreenPoint(mousePtScreen));
        }
      }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);

      // Presses are handled in this order: the chevron first, then the drag area, then tab
      // selection.
      if (e.Buttons == MouseButtons.Primary && !_chevronRect.IsEmpty && _chevronRect.Contains(e.Location))
      {
        // Send these off into the ether, doing this to avoid crash found when popping up menu,
        // by doing this we pretty much trade crash for an unresponsive UI that's momentarily unresponsive.
        Eto.Forms.Application.Instance.AsyncInvoke(() => DisplayChevronMenu());
      }
      else if (e.Buttons == MouseButtons.Primary && !MoveRect.IsEmpty && MoveRect.Contains(e.Location))
      {
        _captionMouseDown = true;
        _captionMouseDownPoint = e.Location;
      }
      else
      {
        _captionMouseDown = false;
        _captionMouseDownPoint = PointF.Empty;

        // We decide to select a new item if no other chevron/mouse handling is going on.
        var item = ControlItemFromPoint(e);
        if (item != null)
        {
          Controller.SelectedItemId = item.Controller.Id;
        }
      }
    }

    /// <summary>
    /// The wheel delta is negated, so a notch down, with Delta.Height -1, moves to the next tab.
    /// For example, index 2 of 5 becomes 3, and moves are clamped to the ends. With no selection, a
    /// positive delta counts from the start and a negative one from the end: with 5 items, delta -1
    /// picks index 4.
    /// </summary>
    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);

      var initialId = Controller.SelectedItemId;

      if (!_captionMouseDown)
      {
        lock (_itemsLock)
        {
          if (Items.Count > 0)
          {
            int delta = -(int)e.Delta.Height;

            var item = Controller.SelectedItem;
            if (Controller.SelectedItem != null)
            {
              for (int i = 0; i < Items.Count; i++)
              {
                if (Items[i].Controller == item)
                {
                  Controller.SelectedItemId = Items[Math.Max(0, Math.Min(Items.Count - 1, i + delta))].Controller.Id;
                  break;
                }
              }
            }
            else
            {
              if (delta > 0)
              {
                Controller.SelectedItemId = Items[Math.Min(delta, Items.Count - 1)].Controller.Id;
              }
              else
              {
                Controller.SelectedItemId = Items[Math.Max(Math.Min(Items.Count + delta, Items.Count - 1), 0)].Controller.Id;
              }
            }
          }
        }
      }

      // A new layout is needed only while a chevron shows, since the newly selected tab may need
      // moving beside it.
      if (Controller.SelectedItemId != initialId && !_chevronRect.IsEmpty)
      {
        MakeDirty();
      }
    }

    ContextMenu _chevronMenu;

    /// <summary>
    /// A fresh menu is built for each opening, and it is disposed when it closes.
    /// </summary>
    void DisplayChevronMenu()
    {
      _chevronMenu?.Dispose();
      _chevronMenu = new ContextMenu();
      _chevronMenu.Closed += (s, e) =>
      {
        _chevronMenu?.Dispose();
        _chevronMenu = null;
      };

      foreach (var item in ChevronItems)
      {
        var command = new Command
        {
          MenuText = item.Text,
          Image = item.Image,
          CommandParameter = item
        };

        // Choosing a hidden tab marks the layout dirty, so it is moved next to the chevron and
        // drawn.
        command.Executed += (s, e) =>
        {
          if (s is Command c && c.CommandParameter is TabControlItem tabItem)
          {
            Controller.SelectedItemId = tabItem.Controller.Id;
            MakeDirty();
          }
        };

        _chevronMenu.Items.Add(command);
      }
      // The menu opens at the chevron's right edge, level with its top when docked on a side,
      // otherwise at the strip's top.
      _chevronMenu.Show(this, new Eto.Drawing.Point((int)_chevronRect.Right, Controller.IsDockedOnSide ? (int)_chevronRect.Top : 0));
    }

    /// <summary>
    /// A hit on the chevron returns no tab. The selected tab is tested first because after
    /// relocation it can cover earlier paths.
    /// </summary>
    TabControlItem ControlItemFromPoint(MouseEventArgs e)
    {
      lock (_itemsLock)
      {
        if (!_chevronRect.IsEmpty && _chevronRect.Contains(e.Location))
        {
          return null;
        }

        var selected = ControlItemFromId(Controller.SelectedItemId);
        if (selected?.Path?.FillContains(e.Location) is true)
        {
          return selected;
        }

        foreach (var item in Items)
        {
          if (item.Path != null && item.Path.FillContains(e.Location))
          {
            return item;
          }
        }
      }
      return null;
    }

    TabControlItem ControlItemFromId(Guid id)
    {
      // Guid.Empty returns null at once; other ids are found by a linear search under the lock.
      if (id != Guid.Empty)
      {
        lock (_itemsLock)
        {
          foreach (var item in Items)
          {
            if (item.Controller.Id == id)
            {
              return item;
            }
          }
        }
      }
      return null;
    }
  }
}
