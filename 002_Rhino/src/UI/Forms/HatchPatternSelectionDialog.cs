/*
 * Shows a borderless popup under a control, lays out the active document's hatch patterns as a
 * grid of thumbnail tiles, and reports the picked pattern through the callback given to the
 * constructor. ShowPopup works out columns and popup size from the control width and the pattern
 * count. It then fills the grid with "..." placeholder panels, adds a HatchDrawable tile for each
 * pattern, and selects and scrolls to the requested pattern. The static ThumbnailCache and
 * DrawableCache are shared by all dialog instances and are cleared when a different document
 * serial is passed. Two restartable timers handle scrolling and sizing: scrolling leads to loading
 * previews of tiles in view, and resizing leads to refitting the scroll area. Most methods do
 * nothing unless the shared popup is visible.
 */
using Rhino;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using Rhino.UI;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels.Controls;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Eto.Drawing;
using Eto.Forms;
using Color = Eto.Drawing.Color;
using Font = Eto.Drawing.Font;
using Graphics = Eto.Drawing.Graphics;
using Pen = Eto.Drawing.Pen;
using Rectangle = Eto.Drawing.Rectangle;
using RectangleF = Eto.Drawing.RectangleF;
using Size = Eto.Drawing.Size;

namespace Rhino.UI.Forms
{
  internal class HatchPatternSelectionDialog
  {
    /// <summary>
    /// Holds the tiles at absolute pixel positions; m_scrollable wraps it so only part of the grid
    /// is shown at once.
    /// </summary>
    PixelLayout m_pixel_layout;
    Scrollable m_scrollable;
    /// <summary>
    /// Thumbnails keyed by pattern name, written by LoadHatchThumbnailsAsync and by
    /// HatchDrawable.LoadPreview on the UI thread.
    /// </summary>
    public static Dictionary<string, Bitmap> ThumbnailCache = new();
    /// <summary>
    /// Tiles reused across popups; positions in this collection are the indices used by
    /// m_visible_items and GetVisibleIndices.
    /// </summary>
    public static FilterCollection<HatchDrawable> DrawableCache = new();
    /// <summary>
    /// Serial of the document the caches were built for; ShowPopup clears both caches when a
    /// different serial arrives.
    /// </summary>
    private uint m_document_serial = 0;

    /// <summary>
    /// Each cell is 48 wide and 48 + 20 tall with 4 px gaps, so columns step by 52 px and rows by
    /// 72 px.
    /// </summary>
    private const int ItemSize = 48;
    private const int ItemSpacing = 4;
    private const int TextHeight = 20;
    private System.Timers.Timer? m_scroll_timer;
    private System.Timers.Timer? m_resize_timer;
    private int m_columns = 1;
    /// <summary>
    /// Indices into DrawableCache of tiles added while out of view whose preview load has not been
    /// started yet; LoadVisibleHatches drains it.
    /// </summary>
    readonly HashSet<int> m_visible_items = new();

    /// <summary>
    /// Static, so one popup is shared by every dialog instance; m_active_dialog is the instance
    /// that last opened it.
    /// </summary>
    private static HatchPopup? m_popup = null;
    private static HatchPatternSelectionDialog? m_active_dialog = null;
    private HatchDrawable? m_selected_item = null;
    /// <summary>
    /// Caps the visible height at 4 rows, 4 * 72 - 4 = 284 px; further rows need scrolling.
    /// </summary>
    private const int MaxRows = 4;
    const int ScrollbarWidth = 18;
    Action<HatchPattern?>? m_on_pattern_selected;

    public HatchPatternSelectionDialog(Action<HatchPattern?>? onPatternSelected)
    {
      m_on_pattern_selected = onPatternSelected;
      InitializeComponent();
    }
    private void InitializeComponent()
    {
      m_pixel_layout = new PixelLayout
      {
        Size = new(1, 1)
      };

      m_scrollable = new()
      {
        Border = BorderType.None,
        Content = m_pixel_layout,
        ExpandContentWidth = false,
        ExpandContentHeight = true
      };

      m_scrollable.Size = new(1, 1);
      AdjustScrollableSize();

      m_scrollable.Scroll += Scrollable_Scroll;

      m_scroll_timer = new()
      {
        Interval = 100,
      };

      m_scroll_timer.Elapsed += (sender, e) => Eto.Forms.Application.Instance.Invoke(LoadVisibleHatches);

      m_resize_timer = new()
      {
        Interval = 200,
      };

      m_resize_timer.Elapsed += (sender, e) => Eto.Forms.Application.Instance.Invoke(OnResizeCompleted);

      m_scrollable.SizeChanged += OnSizeChanged;
    }

    /// <summary>
    /// Stopping and restarting the timer on each size change debounces it, so OnResizeCompleted
    /// runs only after 200 ms without further changes.
    /// </summary>
    void OnSizeChanged(object sender, EventArgs e)
    {
      if (m_popup?.Visible == true)
      {
        m_resize_timer.Stop();
        m_resize_timer.Start();
      }
    }

    void OnResizeCompleted()
    {
      if (m_popup?.Visible == true)
      {
        AdjustScrollableSize();
      }
    }

    /// <summary>
    /// Runs on a worker thread. It first makes sure the nine default patterns exist in the active
    /// document, adding any missing ones on the UI thread. It then renders a thumbnail for every
    /// document pattern and stores each one on the UI thread. Invoke blocks, so the defaults are
    /// added before the enumeration starts.
    /// </summary>
    public static async Task LoadHatchThumbnailsAsync()
    {
      await Task.Run(() =>
      {
        RhinoDoc doc = RhinoDoc.ActiveDoc;
        var hatches_to_ensure = new[]{ HatchPattern.Defaults.Solid, HatchPattern.Defaults.Hatch1, HatchPattern.Defaults.Hatch2, HatchPattern.Defaults.Hatch3,
          HatchPattern.Defaults.Dash, HatchPattern.Defaults.Grid, HatchPattern.Defaults.Grid60, HatchPattern.Defaults.Plus, HatchPattern.Defaults.Squares};

        Eto.Forms.Application.Instance.Invoke(() =>
        {
          foreach (var hatch in hatches_to_ensure)
            if (doc.HatchPatterns.FindName(hatch.Name) is null)
              doc.HatchPatterns.Add(hatch);
        });

        foreach (var hatch in doc.HatchPatterns)
        {
          // Patterns that are null or invalid get no bitmap and so no cache entry.
          if (CreateBitmapFromHatchPattern(hatch, ItemSize) is Bitmap bitmap)
          {
            Eto.Forms.Application.Instance.Invoke(() => ThumbnailCache[hatch.Name] = bitmap);
          }
        }
      });
    }

    #region LoadSlow
    /// <summary>
    /// Draws the pattern's preview lines into a square bitmap, with Y negated to turn the preview's
    /// upward axis into the bitmap's downward one. A pattern with no lines, such as a solid one, is
    /// filled instead, and a border is drawn last.
    /// </summary>
    private static Bitmap? CreateBitmapFromHatchPattern(HatchPattern? hatchPattern, int itemSize)
    {
      if (hatchPattern is null || !hatchPattern.IsValid) return null;

      var bitmap = new Bitmap(itemSize, itemSize, PixelFormat.Format32bppRgba);

      using (var gfx = new Graphics(bitmap))
      {
        var preview_lines = hatchPattern.CreatePreviewGeometry(itemSize, itemSize, 0.0);
        var color = Colors.Black;
        var pen = new Pen(color, 1f);

        if (preview_lines is not null && preview_lines.Any())
        {
          foreach (var line in preview_lines)
          {
            PointF from = new PointF(Convert.ToSingle(line.From.X), Convert.ToSingle(line.From.Y) * -1);
            PointF to = new PointF(Convert.ToSingle(line.To.X), Convert.ToSingle(line.To.Y) * -1);
            gfx.DrawLine(pen, from, to);
          }
        }
        else
        {
          gfx.FillRectangle(color, new RectangleF(0, 0, itemSize, itemSize));
        }
        gfx.DrawRectangle(pen, new RectangleF(1, 1, itemSize - 2, itemSize - 2));
      }
      return bitmap;
    }

    /// <summary>
    /// Clears the layout and puts a "..." panel in every cell. Example with 10 patterns and 3
    /// columns: item 4 is at row 1, column 1, giving (52, 72). The layout is 3 * 52 - 4 = 148 wide
    /// and ceil(10 / 3) = 4 rows, so 4 * 72 - 4 = 284 tall.
    /// </summary>
    private void PopulateGridPlaceholders(int hatchCount)
    {
      if (m_popup?.Visible != true) return;

      // Clear existing items
      Eto.Forms.Application.Instance.Invoke(() =>
      {
        var children = m_pixel_layout.Children.ToList();
        foreach (Control child in children)
        {
          m_pixel_layout.Remove(child);
        }
      });

      // Add placeholder items
      for (int i = 0; i < hatchCount; i++)
      {
        int row = i / m_columns;
        int col = i % m_columns;

        int x = col * (ItemSize + ItemSpacing);
        int y = row * (ItemSize + TextHeight + ItemSpacing);

        Eto.Forms.Application.Instance.Invoke(() =>
        {
          var drawable = new Panel
          {
            Size = new Size(ItemSize, ItemSize + TextHeight),
            Content = new Label
            {
              Text = "...",
              VerticalAlignment = VerticalAlignment.Top,
              TextAlignment = TextAlignment.Center,
            },
          };
          m_pixel_layout.Add(drawable, x, y);
        });
      }

      // Adjust layout size
      int total_width = m_columns * (ItemSize + ItemSpacing) - ItemSpacing;
      int rows = (int)Math.Ceiling((double)hatchCount / m_columns);
      int total_height = rows * (ItemSize + TextHeight + ItemSpacing) - ItemSpacing;

      Eto.Forms.Application.Instance.Invoke(() => m_pixel_layout.Size = new Size(total_width, total_height));

      AdjustScrollableSize();
    }

    /// <summary>
    /// Fire-and-forget from ShowPopup. Each pattern is handled in its own UI-thread call, which
    /// adds its tile panel at the same cell position as the placeholder. The Task.Delay(1) yields
    /// between items so the UI keeps responding. It stops as soon as the popup closes.
    /// </summary>
    private async void PopulateGridAsync()
    {
      if (m_popup?.Visible != true) return;

      var hatches = RhinoDoc.ActiveDoc.HatchPatterns;

      for (int i = 0; i < hatches.Count; i++)
      {
        if(m_popup?.Visible != true)
        {
          break;
        }

        int row = i / m_columns;
        int col = i % m_columns;

        int x = col * (ItemSize + ItemSpacing);
        int y = row * (ItemSize + TextHeight + ItemSpacing);

        await Eto.Forms.Application.Instance.InvokeAsync(() =>
        {
          if (m_popup?.Visible != true)
          {
            return;
          }

          // The loop awaits this call before i changes, so the lambda reads the current index.
          var hatch = hatches[i];

          // Tiles are matched by pattern name. A new tile is only created when a thumbnail for
          // that name is already cached, so patterns without one get no tile in this pass.
          if (DrawableCache.All(d => d.HatchPattern.Name != hatch.Name))
          {
            if (ThumbnailCache.TryGetValue(hatch.Name, out var cachedImage))
            {
              // The callback goes through the static m_active_dialog, so a cached tile made by an
              // earlier dialog selects on whichever dialog opened the current popup.
              var canvas = new HatchDrawable(hatch, ItemSize, (item, close) => m_active_dialog?.OnHatchSelected(item, close))
              {
                CachedImage = cachedImage
              };

              DrawableCache.Add(canvas);
            }
          }

          if (DrawableCache.Any(d => d.HatchPattern.Name == hatch.Name))
          {
            var canvas = DrawableCache.First(d => d.HatchPattern.Name == hatch.Name);
            var panel = new Panel
            {
              Size = new Size(ItemSize, ItemSize + TextHeight),
              Content = canvas
            };
            m_pixel_layout.Add(panel, x, y);

            // Tiles in view start loading their preview at once; the rest are deferred until
            // scrolling brings them in.
            if (IsVisibleInScrollView(panel))
            {
              Task.Run(canvas.LoadPreviewAsync);
            }
            else
            {
              m_visible_items.Add(DrawableCache.IndexOf(canvas));
            }
          }
        });

        await Task.Delay(1);
      }

      // One final pass after the grid is complete loads anything that is now in view.
      await Eto.Forms.Application.Instance.InvokeAsync(LoadVisibleHatches);
    }
    #endregion

    /// <summary>
    /// Clears the highlight on the previous tile and sets it on the new one. closePopup is true
    /// from a tile's mouse-down, which reports the pattern and closes the popup. Programmatic
    /// selection passes false and only highlights.
    /// </summary>
    private void OnHatchSelected(HatchDrawable selected, bool closePopup)
    {
      if (m_popup?.Visible != true) return;

      if (m_selected_item is not null)
      {
        m_selected_item.IsSelected = false;
        Eto.Forms.Application.Instance.Invoke(m_selected_item.Invalidate);
      }

      m_selected_item = selected;

      if (m_selected_item is not null)
      {
        m_selected_item.IsSelected = true;
        Eto.Forms.Application.Instance.Invoke(m_selected_item.Invalidate);
      }

      if (closePopup)
      {
        m_on_pattern_selected?.Invoke(m_selected_item?.HatchPattern);
        ClosePopup();
      }
    }

    public void ShowPopup(Control control, string selectedPatternName, uint documentSerial)
    {
      // On a document change the caches are emptied, and thumbnails are rebuilt in the background
      // while the grid below is populated.
      if (documentSerial != m_document_serial)
      {
        m_document_serial = documentSerial;
        HatchPatternSelectionDialog.ThumbnailCache.Clear();
        HatchPatternSelectionDialog.DrawableCache.Clear();
        _ = Task.Run(HatchPatternSelectionDialog.LoadHatchThumbnailsAsync);
      }

      if (control is HatchDropDown d)
      {
        m_pixel_layout.BackgroundColor = d.BackgroundColor;
      }

      // A new popup is built only when none is showing; a call while one is visible changes
      // nothing beyond the cache step above.
      if (m_popup is null || !m_popup.Visible)
      {
        m_popup = new HatchPopup 
        { 
          Content = m_scrollable,
          Size = new(200, 100)
        };

        int minColumns = 3;
        int controlWidth = control.Width;
        int itemCount = RhinoDoc.ActiveDoc.HatchPatterns.Count;

        // Example: a 400 px control fits 400 / 52 = 7 columns. With 30 patterns that gives ceil(30
        // / 7) = 5 rows, and the height is min(284, 356) = 284. A scrollbar is needed because 30 >
        // 28, so the width is 7 * 52 - 4 + 18 = 378. Narrow controls still get at least 3 columns.
        int maxColumnsThatFit = Math.Max(1, controlWidth / (ItemSize + ItemSpacing));
        m_columns = Math.Max(minColumns, maxColumnsThatFit);

        int totalContentWidth = m_columns * (ItemSize + ItemSpacing) - ItemSpacing;
        int totalRows = (int)Math.Ceiling((double)itemCount / m_columns);
        int totalContentHeight = Math.Min(MaxRows * (ItemSize + TextHeight + ItemSpacing) - ItemSpacing, totalRows * (ItemSize + TextHeight + ItemSpacing) - ItemSpacing);

        bool scrollbarNeeded = itemCount > (MaxRows * m_columns);

        int popupWidth = totalContentWidth + (scrollbarNeeded ? ScrollbarWidth : 0);
        m_scrollable.Size = new(popupWidth, totalContentHeight);
        m_popup.Size = new(popupWidth, totalContentHeight);

        var controlLocation = control.PointToScreen(PointF.Empty);
        // Positions the popup directly below the control, in screen coordinates.
        m_popup.Location = new((int)controlLocation.X, (int)controlLocation.Y + control.Height);

        // Set before Show so that tile clicks route to this instance.
        m_active_dialog = this;
        m_popup.Show();

        PopulateGridPlaceholders(itemCount);
        PopulateGridAsync();

        m_scroll_timer.Start();

        // Searches DrawableCache as it is at this point, which holds tiles from earlier popups and
        // any already created.
        ScrollToAndSelectPattern(selectedPatternName);
      }
    }

#region GridControl

    /// <summary>
    /// An empty name selects the first cached tile without scrolling. Otherwise the first
    /// case-insensitive name match is selected and scrolled to, and no match leaves the selection
    /// as it was.
    /// </summary>
    private void ScrollToAndSelectPattern(string patternName)
    {
      if (m_popup?.Visible != true) return;

      if (string.IsNullOrEmpty(patternName) && DrawableCache.Count > 0)
      {
        OnHatchSelected(DrawableCache.First(), false);
      }
      else
      {
        foreach (var drawable in DrawableCache)
        {
          if (drawable.HatchPattern.Name.Equals(patternName, StringComparison.OrdinalIgnoreCase))
          {
            OnHatchSelected(drawable, false);
            ScrollToDrawable(drawable);
            break;
          }
        }
      }
    }

    private void ScrollToDrawable(HatchDrawable drawable)
    {
      if (m_popup?.Visible != true) return;

      // The wrapping panel is the control placed in the pixel layout, so its bounds give the
      // tile's grid position.
      var drawableBounds = drawable.Parent?.Bounds ?? drawable.Bounds;
      var layoutOffset = m_pixel_layout.Location;
      drawableBounds.Offset(layoutOffset);
      m_scrollable.ScrollPosition = drawableBounds.Location;
    }

    /// <summary>
    /// The timers are stopped first; any callback already queued finds the popup not visible and
    /// returns.
    /// </summary>
    private void ClosePopup()
    {
      if(m_popup != null && m_popup.Visible)
      {
        m_scroll_timer.Stop();
        m_resize_timer.Stop();

        m_popup.Close();
      }
    }

    /// <summary>
    /// The first pass starts previews for tiles whose bounds intersect the viewport. Only if that
    /// starts none does the second pass retry deferred tiles in m_visible_items. The timer keeps
    /// ticking while loads are being started and stops after a tick that starts none, until the
    /// next scroll restarts it.
    /// </summary>
    private void LoadVisibleHatches()
    {
      if (m_popup?.Visible != true) return;

      var any = false;

      var visibleIndices = GetVisibleIndices();
      foreach (var i in visibleIndices)
      {
        if(m_popup?.Visible != true)
        {
          break;
        }

        if (i < DrawableCache.Count)
        {
          var drawable = DrawableCache[i];

          // Both the tile's own bounds, tested in GetVisibleIndices, and its parent panel's bounds
          // must fall in view.
          if (IsVisibleInScrollView(drawable.Parent))
          {
            _ = Task.Run(drawable.LoadPreviewAsync);
            m_visible_items.Remove(i);
            any = true;
          }
        }
      }

      if (!any)
      {
        foreach (var i in m_visible_items.ToList())
        {
          if(m_popup?.Visible != true)
          {
            break;
          }

          if (i < DrawableCache.Count)
          {
            var drawable = DrawableCache[i];

            if (IsVisibleInScrollView(drawable.Parent))
            {
              _ = Task.Run(drawable.LoadPreviewAsync);
              m_visible_items.Remove(i);
              any = true;
            }
          }
        }
      }

      if (any && m_popup?.Visible == true)
      {
        m_scroll_timer.Start();
      }
      else
      {
        m_scroll_timer.Stop();
      }
    }

    /// <summary>
    /// The viewport rectangle is the scroll position plus the scrollable's size in content
    /// coordinates. Tile bounds are shifted by the layout's location to match.
    /// </summary>
    List<int> GetVisibleIndices()
    {
      var indices = new List<int>();
      var visibleRect = new Rectangle(
        m_scrollable.ScrollPosition,
        m_scrollable.Size
      );

      foreach (var (drawable, index) in DrawableCache.Select((drawable, index) => (drawable, index)))
      {
        var bounds = drawable.Bounds;
        bounds.Offset(m_pixel_layout.Location);

        if (visibleRect.Intersects(bounds))
        {
          indices.Add(index);
        }
      }

      return indices;
    }

    private void Scrollable_Scroll(object? sender, ScrollEventArgs e)
    {
      if (m_popup?.Visible != true) return;

      m_scroll_timer.Stop();
      m_scroll_timer.Start();
    }

    private bool IsVisibleInScrollView(Control? control)
    {
      // A tile not yet inside a panel has no parent and counts as not visible.
      if (control == null || m_popup?.Visible != true) return false;

      var bounds = control.Bounds;
      bounds.Offset(m_pixel_layout.Location);

      Rectangle visibleRect = new(m_scrollable.ScrollPosition, m_scrollable.Size);
      return visibleRect.Intersects(bounds);
    }

    void AdjustScrollableSize()
    {
      if (m_popup?.Visible != true) return;

      int totalContentWidth = m_columns * (ItemSize + ItemSpacing) - ItemSpacing;
      // The height follows the layout's real height but is capped at the 284 px of MaxRows.
      int popupHeight = Math.Min(MaxRows * (ItemSize + TextHeight + ItemSpacing) - ItemSpacing, m_pixel_layout.Size.Height);

      // Here the scrollbar is judged from the number of cached tiles, not from the document's
      // pattern count used in ShowPopup.
      bool scrollbarNeeded = DrawableCache.Count > (MaxRows * m_columns);
      int popupWidth = totalContentWidth + (scrollbarNeeded ? ScrollbarWidth : 0);

      int screenHeight = int.MaxValue;

      m_scrollable.Size = new Size(popupWidth, Math.Min(popupHeight, screenHeight));

      if (m_popup is not null && m_popup.Visible)
      {
        m_popup.Size = new Size(popupWidth, Math.Min(popupHeight, screenHeight));
      }
    }

#endregion
  }
}
