/*
 * Defines the popup window and the tile control drawn for each hatch pattern. A HatchDrawable
 * paints a square preview with the pattern name below it. It takes the preview from a bitmap set
 * through CachedImage or found in the dialog's shared ThumbnailCache, or else renders preview
 * lines itself and stores the resulting bitmap in that cache. Entering and leaving with the mouse
 * toggles a hover highlight, and a mouse-down calls the selection callback with true. Redraws are
 * marshalled to the UI thread because previews are loaded from background tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Forms
{
  class HatchPopup : BorderlessPopUpForm
  {
    public HatchPopup() : base(false)
    {

    }
  }

  /// <summary>
  /// A tile item-size wide and item-size plus 20 tall. m_is_loaded decides whether the preview or a
  /// "..." placeholder is drawn.
  /// </summary>
  internal class HatchDrawable : Drawable
  {
    private Rhino.DocObjects.HatchPattern? m_hatch_pattern = null;
    private bool m_is_loaded;
    private Line[]? m_preview_lines;
    private readonly int m_item_size;
    private readonly int m_text_height = 20;
    private string m_loading = "...";
    private Bitmap? m_cached_image;
    private bool m_is_selected;
    private bool m_is_hovered;
    public bool IsSelected
    {
      get => m_is_selected;
      set
      {
        m_is_selected = value;
        Eto.Forms.Application.Instance.Invoke(Invalidate);
      }
    }
    /// <summary>
    /// Assigning a pattern resets the loaded state and the image so the new pattern is rendered
    /// again. The tooltip shows the name.
    /// </summary>
    public Rhino.DocObjects.HatchPattern? HatchPattern
    {
      get => m_hatch_pattern;
      set
      {
        m_hatch_pattern = value;
        m_is_loaded = false;
        m_cached_image = null;

        Eto.Forms.Application.Instance.Invoke(Invalidate);

        ToolTip = HatchPattern?.Name;
      }
    }

    /// <summary>
    /// Assigning an image marks the tile loaded, so LoadPreviewAsync returns without rendering.
    /// </summary>
    public Bitmap? CachedImage
    {
      get => m_cached_image;
      set
      {
        m_cached_image = value;
        m_is_loaded = true;
        Eto.Forms.Application.Instance.Invoke(Invalidate);
      }
    }
    public Action<HatchDrawable, bool> OnSelected { get; set; }

    public HatchDrawable(Rhino.DocObjects.HatchPattern? hatchPattern, int itemSize, Action<HatchDrawable, bool> onSelected)
    {
      HatchPattern = hatchPattern;
      m_item_size = itemSize;
      Size = new Eto.Drawing.Size(itemSize, itemSize + m_text_height);
      Paint += Canvas_Paint;

      MouseEnter += (object? sender, MouseEventArgs e) =>
      {
        m_is_hovered = true;
        Eto.Forms.Application.Instance.Invoke(Invalidate);
      };

      MouseLeave += (object? sender, MouseEventArgs e) =>
      {
        m_is_hovered = false;
        Eto.Forms.Application.Instance.Invoke(Invalidate);
      };

      MouseDown += (object? sender, MouseEventArgs e) =>
      {
        // The click uses the onSelected argument captured here, not the OnSelected property, so
        // later changes to the property do not change click handling.
        onSelected?.Invoke(this, true);
      };

      OnSelected = onSelected;
    }

    /// <summary>
    /// Returns at once if already loaded or if there is no pattern. A thumbnail cached under the
    /// pattern name is used directly. Otherwise the preview is rendered on a worker thread, and the
    /// tile is then invalidated so Canvas_Paint picks it up.
    /// </summary>
    public async Task LoadPreviewAsync()
    {
      if (m_is_loaded || HatchPattern is null) return;

      if (HatchPatternSelectionDialog.ThumbnailCache is not null)
      {
        if (HatchPatternSelectionDialog.ThumbnailCache.TryGetValue(HatchPattern.Name, out m_cached_image))
        {
          m_is_loaded = true;
          await Eto.Forms.Application.Instance.InvokeAsync(Invalidate);
          return;
        }
      }

      await Task.Run(LoadPreview);

      await Eto.Forms.Application.Instance.InvokeAsync(Invalidate);
    }

    /// <summary>
    /// Preview lines are computed off the UI thread, while the bitmap is drawn and cached on it.
    /// m_is_loaded is set before drawing so DrawHatchPattern takes the line-drawing branch rather
    /// than the placeholder. An invalid pattern leaves the tile unloaded, so it keeps showing
    /// "...".
    /// </summary>
    private void LoadPreview()
    {
      if (HatchPattern is null || !HatchPattern.IsValid) return;
      m_preview_lines = HatchPattern.CreatePreviewGeometry(m_item_size, m_item_size, 0.0);
      m_is_loaded = true;

      Eto.Forms.Application.Instance.Invoke(() =>
      {
        m_cached_image = new Bitmap(m_item_size, m_item_size, PixelFormat.Format32bppRgba);
        using (var gfx = new Graphics(m_cached_image))
        {
          DrawHatchPattern(gfx);
        }

        HatchPatternSelectionDialog.ThumbnailCache[HatchPattern.Name] = m_cached_image;
      });
    }

    /// <summary>
    /// Paints in layers: background (hover colour when hovered), then the cached image or a live
    /// rendering, then a 2 px border when hovered or selected (hover colour wins), then the name.
    /// </summary>
    private void Canvas_Paint(object? sender, PaintEventArgs e)
    {
      var background_color = (m_is_hovered) ? ThemeSettings.Frame.List.EnabledHover.Background : ThemeSettings.Frame.List.Enabled.Background;
      var background_rect = new RectangleF(0, 0, m_item_size, m_item_size);

      e.Graphics.FillRectangle(background_color, background_rect);

      if (m_cached_image is not null)
      {
        e.Graphics.DrawImage(m_cached_image, 0, 0);
      }
      else
      {
        DrawHatchPattern(e.Graphics);
      }

      if (m_is_hovered || m_is_selected)
      {
        Color borderColor = m_is_hovered ? ThemeSettings.Content.List.EnabledHover.Background : ThemeSettings.Content.List.EnabledHover.Text;
        var border = new Pen(borderColor, 2);
        var rect = new Rectangle(1, 1, m_item_size - 2, m_item_size - 2);

        e.Graphics.DrawRectangle(border, rect);
      }

      DrawText(e.Graphics);
    }

    /// <summary>
    /// Before loading it draws an outline with "..." centred in it. After loading it draws the
    /// preview lines with a pen one logical pixel wide, or fills the square when there are no
    /// lines.
    /// </summary>
    private void DrawHatchPattern(Graphics gfx)
    {
      var rect = new RectangleF(1f, 1f, m_item_size - 2, m_item_size - 2);
      var color = m_is_hovered ? ThemeSettings.Content.List.EnabledHover.Text : ThemeSettings.Content.Text.Enabled;

      if (HatchPattern is null || !m_is_loaded)
      {
        gfx.DrawRectangle(color, rect);

        var font = Fonts.NormalFont.ToEto();
        var textSize = gfx.MeasureString(font, m_loading);
        var textPosition = new PointF((rect.Width - textSize.Width) / 2, (rect.Height - textSize.Height) / 2);

        gfx.DrawText(font, color, textPosition, m_loading);
      }
      else
      {
        float pixelSize = RhinoEtoApp.MainWindow?.LogicalPixelSize ?? 1.0f;
        var pen = new Pen(color, pixelSize);

        if (m_preview_lines != null && m_preview_lines.Any())
        {
          foreach (var line in m_preview_lines)
          {
            PointF from = new PointF(Convert.ToSingle(line.From.X), Convert.ToSingle(line.From.Y) * -1);
            PointF to = new PointF(Convert.ToSingle(line.To.X), Convert.ToSingle(line.To.Y) * -1);
            gfx.DrawLine(pen, from, to);
          }
        }
        else
        {
          gfx.FillRectangle(color, rect);
        }

        gfx.DrawRectangle(pen, rect);
      }
    }
    private void DrawText(Graphics gfx)
    {
      var color = m_is_hovered ? ThemeSettings.Content.List.EnabledHover.Text : ThemeSettings.Content.Text.Enabled;
      // The name goes in the 20 px strip below the square and is centred in both directions.
      var textRect = new RectangleF(0, m_item_size, m_item_size, m_text_height);
      var font = Fonts.NormalFont.ToEto();
      var truncatedText = TruncateText(gfx, font, HatchPattern?.Name ?? string.Empty, m_item_size);
      var textSize = gfx.MeasureString(font, truncatedText);

      var textPosition = new PointF(
          (textRect.Width - textSize.Width) / 2,
          m_item_size + (m_text_height - textSize.Height) / 2
      );

      gfx.DrawText(font, color, textPosition, truncatedText);
    }

    /// <summary>
    /// Returns the text unchanged if it fits. Otherwise it drops characters from the end until the
    /// prefix plus "..." fits. For example, with a 48 px limit and a 12 px ellipsis, the prefix
    /// must measure at most 36 px. If no prefix fits, only "..." is returned.
    /// </summary>
    private string TruncateText(Graphics gfx, Eto.Drawing.Font font, string? text, float maxWidth)
    {
      string ellipsis = "...";
      var ellipsisSize = gfx.MeasureString(font, ellipsis);

      if (gfx.MeasureString(font, text).Width <= maxWidth)
      {
        return text;
      }

      for (int i = text.Length; i > 0; i--)
      {
        string testText = text.Substring(0, i);
        if (gfx.MeasureString(font, testText).Width + ellipsisSize.Width <= maxWidth)
        {
          return testText + ellipsis;
        }
      }

      return ellipsis;
    }
  }
}
