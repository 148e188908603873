/*
 * Shows a borderless dropdown below an anchor control. It contains a drawn list of gradient preset
 * swatches and, pinned beneath it, a row of text actions. Toggle keeps a single popup in a static
 * field and closes an open one instead of opening a second. The popup reorders the gradient's
 * stored presets so the one matching the factory default stops comes first, and keeps a
 * display-to-store index map. GradientPresetList raises apply, delete and set-default events with
 * display indices; the popup translates them, calls into the Gradient, then reloads the list and
 * resizes itself. GradientMenuActions runs a row's action on a left click.
 */
using System;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Display;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Controls
{
  /// <summary>A small custom popup that hosts the gradient preset list and an action list, so the
  /// preview swatches and a second "actions" section share one frame.</summary>
  internal sealed class GradientPresetPopup : BorderlessPopUpForm
  {
    /// <summary>
    /// The open popup, if any; Toggle checks it to decide between closing and opening, and both
    /// Toggle and the Closed handler reset it to null.
    /// </summary>
    private static GradientPresetPopup m_instance;

    /// <summary>
    /// Pixel cap on the preset area; longer lists scroll inside m_scroll rather than growing the
    /// popup.
    /// </summary>
    private const int MaxListHeight = 300;

    readonly Gradient m_gradient;
    readonly Action<ColorStop[]> m_apply;
    readonly GradientPresetList m_list;
    readonly GradientMenuActions m_actions;
    readonly Scrollable m_scroll;
    // Display order (default first) -> store indices, used to map clicks back to the stored list.
    ColorStop[][] m_display_presets = Array.Empty<ColorStop[]>();
    int[] m_display_to_store = Array.Empty<int>();

    /// <summary>
    /// Builds the layout, loads the presets and only then sizes itself, because PreferredHeight
    /// reads the count set by ReloadPresets.
    /// </summary>
    GradientPresetPopup(Gradient gradient, Action<ColorStop[]> applyPreset, int width)
      : base(false)
    {
      m_gradient = gradient;
      m_apply = applyPreset;

      Padding = new Padding(1); // "tiny gap" frame between the popup edge and the list
      BackgroundColor = ThemeSettings.Frame.Edge;

      m_list = new GradientPresetList();
      m_list.PresetApplied += OnPresetApplied;
      m_list.PresetDeleteRequested += OnPresetDeleteRequested;
      m_list.PresetSetDefaultRequested += OnPresetSetDefaultRequested;

      m_actions = new GradientMenuActions(("Add Current Gradient".Localize(), OnAddCurrent));

      // Preset rows scroll when they exceed the list area; the actions stay pinned below.
      m_scroll = new Scrollable
      {
        Border = BorderType.None,
        ExpandContentWidth = true,
        Content = m_list,
      };

      var table = new TableLayout
      {
        Spacing = new Size(0, 0),
        Padding = new Padding(0),
        BackgroundColor = ThemeSettings.Content.Background,
      };
      // ScaleHeight gives the scrolling list the leftover height while the actions row keeps its
      // own fixed height.
      table.Rows.Add(new TableRow(new TableCell(m_scroll, false)) { ScaleHeight = true });
      table.Rows.Add(new TableRow(new TableCell(m_actions, true)));
      Content = table;

      ReloadPresets();

      var totalWidth = Math.Max(width, 200);
      // The height limit is the list cap plus the actions' height plus 4 pixels.
      MaximumSize = new Size(totalWidth, MaxListHeight + m_actions.Height + 4);
      Size = new Size(totalWidth, PreferredHeight());
    }

    int PreferredHeight()
    {
      // An empty list still reserves one row. Example: 5 presets give 5*26+2 = 132 pixels, and 20
      // presets give 522, which is capped to 300. One action row then adds 25.
      var listH = Math.Min(Math.Max(m_list.PresetCount, 1) * GradientPresetList.RowHeight + 2, MaxListHeight);
      return listH + m_actions.Height;
    }

    void ResizeToContent()
    {
      Size = new Size(Size.Width, PreferredHeight());
      ForceOnScreen();
    }

    void ReloadPresets()
    {
      // Show the default first in the list but keep the original store index for apply/delete.
      var stored = m_gradient.GetPresets();
      // Example: stored [A, D, B], where D matches the default, gives order [1, 0, 2] and display
      // [D, A, B]. Display row 0 then maps to store index 1. With no match, defIdx is -1 and the
      // display order equals the store order.
      var defIdx = FindDefaultIndex(stored, Gradient.GetDefaultStops());
      var order = new int[stored.Length];
      int n = 0;
      if (defIdx >= 0)
        order[n++] = defIdx;
      for (int i = 0; i < stored.Length; i++)
        if (i != defIdx)
          order[n++] = i;

      m_display_to_store = order;
      m_display_presets = order.Select(i => stored[i]).ToArray();
      m_list.SetPresets(m_display_presets);
    }

    // Returns the index of the stored preset whose stops match the factory default, or -1 if none does
    // (e.g. the user has overwritten the default with their own).
    static int FindDefaultIndex(ColorStop[][] presets, ColorStop[] def)
    {
      // A null or empty default matches nothing, so no row is promoted.
      if (def == null || def.Length == 0)
        return -1;
      for (int i = 0; i < presets.Length; i++)
        if (StopsMatch(presets[i], def))
          return i;
      return -1;
    }

    static bool StopsMatch(ColorStop[] a, ColorStop[] b)
    {
      if (a == null || b == null || a.Length != b.Length)
        return false;
      for (int i = 0; i < a.Length; i++)
      {
        // Positions match within 0.001 and colors must match exactly by ARGB. Stops are compared
        // pairwise in array order, so the same stops in a different order do not match.
        if (Math.Abs(a[i].Position - b[i].Position) > 0.001)
          return false;
        if (a[i].Color.ToArgb() != b[i].Color.ToArgb())
          return false;
      }
      return true;
    }

    /// <summary>
    /// The index is a display index, so the preset comes from the display array. The popup closes
    /// after any apply click, even one whose index is out of range.
    /// </summary>
    void OnPresetApplied(object sender, int index)
    {
      if (index >= 0 && index < m_display_presets.Length)
        m_apply?.Invoke(m_display_presets[index]);
      Close();
    }

    void OnPresetSetDefaultRequested(object sender, int index)
    {
      if (index >= 0 && index < m_display_presets.Length)
      {
        // SetDefault takes the stops rather than an index. The reload moves the new default to the
        // top; no resize is needed because the count is unchanged.
        m_gradient.SetDefault(m_display_presets[index]);
        ReloadPresets();
      }
    }

    void OnPresetDeleteRequested(object sender, int index)
    {
      var prev = AutoClose;
      AutoClose = false; // keep the popup open while the modal confirmation shows
      try
      {
        if (Dialogs.ShowMessage("Are you sure you want to delete the Gradient Preset?".Localize(), "Delete Preset".Localize(), ShowMessageButton.YesNo, ShowMessageIcon.Question) == ShowMessageResult.Yes)
        {
          // Deletion needs the store index, which differs from the row index whenever a default
          // preset is shown first.
          if (index >= 0 && index < m_display_to_store.Length)
            m_gradient.DeletePreset(m_display_to_store[index]);
          ReloadPresets();
          ResizeToContent();
        }
      }
      finally
      {
        // AutoClose is restored and focus returned even if the dialog or the delete throws.
        AutoClose = prev;
        this.Focus();
      }
    }

    void OnAddCurrent()
    {
      // The new preset is stored last, so after the reload it appears below any default.
      m_gradient.AddCurrentAsPreset();
      ReloadPresets();
      ResizeToContent();
      // Scroll down to bring the new preset into view.
      m_scroll.ScrollPosition = new Point(0, m_list.Height);
    }

    /// <summary>Shows or closes the gradient preset dropdown anchored beneath the given control.</summary>
    public static void Toggle(Gradient gradient, Control anchor, Action<ColorStop[]> applyPreset)
    {
      // Does nothing for a null gradient, a null anchor or a disposed anchor.
      if (gradient == null || anchor == null || anchor.IsDisposed)
        return;

      if (m_instance != null)
      {
        // An open popup is closed instead of opening a second one.
        var open = m_instance;
        // The field is cleared before the close is queued, so the next Toggle call opens a new
        // popup instead of trying to close this one again.
        m_instance = null;
        Application.Instance.AsyncInvoke(open.Close);
        return;
      }

      // Screen point at the anchor's bottom-left corner, so the popup opens directly below it.
      var anchorPos = anchor.PointToScreen(new PointF(0, anchor.Height));
      var width = Math.Max(anchor.Width, 200);
      var popup = new GradientPresetPopup(gradient, applyPreset, width) { Location = new Point((int)anchorPos.X, (int)anchorPos.Y) };
      // Falls back to the main window when the anchor has no parent window.
      popup.Owner = anchor.ParentWindow ?? RhinoEtoApp.MainWindow;
      popup.Topmost = true;
      popup.Closed += (_, _) => m_instance = null;
      m_instance = popup;
      popup.Show(RhinoDoc.ActiveDoc);
    }
  }

  /// <summary>Draws the gradient preset rows (thumbnail + delete) and handles clicks.</summary>
  internal sealed class GradientPresetList : Drawable
  {
    /// <summary>
    /// Public so the popup can compute its preferred height from the same row size.
    /// </summary>
    public const int RowHeight = 26;
    /// <summary>
    /// Strip reserved at the right of each row for the delete icon.
    /// </summary>
    const int DeleteWidth = 22;

    ColorStop[][] m_presets = Array.Empty<ColorStop[]>();
    /// <summary>
    /// -1 means no row is hovered.
    /// </summary>
    int m_hover_row = -1;
    bool m_hover_delete;
    ToolTipControl m_tooltip;
    string m_tooltip_text;
    /// <summary>
    /// Icons are shared by all instances and loaded on first paint. A failed load leaves the field
    /// null, so the load is tried again on the next paint.
    /// </summary>
    static Bitmap s_delete_gray;
    static Bitmap s_delete_hot;

    public int PresetCount => m_presets.Length;

    public event EventHandler<int> PresetApplied;
    public event EventHandler<int> PresetDeleteRequested;
    public event EventHandler<int> PresetSetDefaultRequested;

    public void SetPresets(ColorStop[][] presets)
    {
      m_presets = presets ?? Array.Empty<ColorStop[]>();
      m_hover_row = -1;
      m_hover_delete = false;
      // Height is at least one row, matching PreferredHeight. Hover state is reset because the row
      // under the mouse may now hold a different preset.
      Height = Math.Max(m_presets.Length, 1) * RowHeight;
      Invalidate();
    }

    int ContentWidth => Math.Max(ClientSize.Width, 1);

    RectangleF RowRect(int i) => new(0, i * RowHeight, ContentWidth, RowHeight);
    /// <summary>
    /// Example for a 200-pixel-wide control: the swatch spans x 3 to 175 and the delete box spans x
    /// 178 to 196, both inside a 26-pixel row.
    /// </summary>
    RectangleF SwatchRect(int i) => new(3, i * RowHeight + 3, Math.Max(1, ContentWidth - DeleteWidth - 6), RowHeight - 6);
    RectangleF DeleteRect(int i) => new(ContentWidth - DeleteWidth, i * RowHeight + 4, 18, 18);

    int RowAt(PointF pt)
    {
      // Example: y = 60 gives 60/26 = 2, which is row 2 only if at least 3 presets exist,
      // otherwise -1.
      int row = (int)(pt.Y / RowHeight);
      return row < 0 || row >= m_presets.Length ? -1 : row;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      int row = RowAt(e.Location);
      bool deleteHover = row >= 0 && DeleteRect(row).Contains(e.Location);

      // Created on the first mouse move. Its text delegate reads m_tooltip_text each time, so
      // updating the field is enough.
      if (m_tooltip == null)
      {
        m_tooltip = new ToolTipControl(this, () => m_tooltip_text, () => string.Empty)
        {
          ShowIcon = false,
        };
      }

      if (deleteHover)
      {
        m_tooltip_text = "Delete Preset".Localize();
        // Bounds are in screen coordinates; clearing them when the mouse leaves the delete box
        // stops the tooltip there.
        m_tooltip.ItemBounds = RectangleToScreen(DeleteRect(row));
      }
      else
      {
        m_tooltip_text = null;
        m_tooltip.ItemBounds = null;
      }

      // Repaints only when the hovered row or the delete-hover state changes, not on every move.
      if (row != m_hover_row || deleteHover != m_hover_delete)
      {
        m_hover_row = row;
        m_hover_delete = deleteHover;
        Invalidate();
      }
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      m_tooltip_text = null;
      if (m_tooltip != null)
        m_tooltip.ItemBounds = null;
      if (m_hover_row != -1 || m_hover_delete)
      {
        m_hover_row = -1;
        m_hover_delete = false;
        Invalidate();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        m_tooltip?.Dispose();
        m_tooltip = null;
      }
      base.Dispose(disposing);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      int row = RowAt(e.Location);
      if (row < 0)
        return;

      // A right click opens the row's menu without applying the preset.
      if (e.Buttons == MouseButtons.Alternate)
      {
        ShowRowMenu(row);
        return;
      }

      if (e.Buttons != MouseButtons.Primary)
        return;

      // A left click on the delete box requests deletion and anywhere else applies the preset.
      // Both events carry display indices, which the popup maps.
      if (DeleteRect(row).Contains(e.Location))
        PresetDeleteRequested?.Invoke(this, row);
      else
        PresetApplied?.Invoke(this, row);
    }

    void ShowRowMenu(int row)
    {
      var menu = new ContextMenu();
      var setDefaultItem = new ButtonMenuItem { Text = "Set As Default".Localize() };
      // The row is captured when the menu is built, so the menu acts on the row that was clicked.
      setDefaultItem.Click += (_, _) => PresetSetDefaultRequested?.Invoke(this, row);
      menu.Items.Add(setDefaultItem);
      var deleteItem = new ButtonMenuItem { Text = "Delete Gradient".Localize() };
      deleteItem.Click += (_, _) => PresetDeleteRequested?.Invoke(this, row);
      menu.Items.Add(deleteItem);
      menu.Show(this);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      var g = e.Graphics;
      g.FillRectangle(ThemeSettings.Content.Background, new RectangleF(0, 0, ContentWidth, Height));

      for (int i = 0; i < m_presets.Length; i++)
      {
        var swatch = SwatchRect(i);
        DrawSwatch(g, swatch, m_presets[i]);
        // The outline is drawn one pixel short on the right and bottom so it stays inside the
        // swatch.
        g.DrawRectangle(Colors.Black, new RectangleF(swatch.X, swatch.Y, swatch.Width - 1, swatch.Height - 1));

        // The hot icon is used only while the mouse is over this row's delete box.
        DrawDeleteIcon(g, DeleteRect(i), i == m_hover_row && m_hover_delete);

        if (i == m_hover_row)
        {
          var rect = RowRect(i);
          using (var pen = new Pen(SystemColors.Highlight, 2f))
            g.DrawRectangle(pen, rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 2);
        }
      }
    }

    static void DrawSwatch(Graphics g, RectangleF rect, ColorStop[] stops)
    {
      g.FillRectangle(Colors.White, rect);
      if (stops == null || stops.Length == 0)
        return;

      // Sorting by position lets unsorted stops still draw left to right. Clamp01 keeps every stop
      // inside the swatch.
      var ordered = stops.OrderBy(s => s.Position).ToArray();

      // Example: red at 0.25 and blue at 0.75 in a 100-wide swatch give solid red from 0 to 25, a
      // blend from 25 to 75 and solid blue from 75 to 100.
      float x0 = (float)Clamp01(ordered[0].Position);
      if (x0 > 0)
        g.FillRectangle(ToEto(ordered[0].Color), new RectangleF(rect.X, rect.Y, x0 * rect.Width, rect.Height));

      for (int i = 0; i < ordered.Length - 1; i++)
      {
        float p0 = (float)Clamp01(ordered[i].Position);
        float p1 = (float)Clamp01(ordered[i + 1].Position);
        // Stops at the same clamped position would make a zero-width segment, so they are skipped.
        if (p1 <= p0)
          continue;

        var seg = new RectangleF(rect.X + p0 * rect.Width, rect.Y, (p1 - p0) * rect.Width, rect.Height);
        using (var brush = new LinearGradientBrush(ToEto(ordered[i].Color), ToEto(ordered[i + 1].Color), new PointF(seg.X, seg.Y), new PointF(seg.Right, seg.Y)))
          g.FillRectangle(brush, seg);
      }

      float xN = (float)Clamp01(ordered[ordered.Length - 1].Position);
      if (xN < 1)
        g.FillRectangle(ToEto(ordered[ordered.Length - 1].Color), new RectangleF(rect.X + xN * rect.Width, rect.Y, (1 - xN) * rect.Width, rect.Height));
    }

    static void DrawDeleteIcon(Graphics g, RectangleF rect, bool active)
    {
      Bitmap icon;
      if (!active)
        icon = s_delete_gray ?? (s_delete_gray = Rhino.Resources.Assets.Rhino.Eto.Bitmaps.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemDeleteGraySvg, new Size(16, 16)));
      else
        icon = s_delete_hot ?? (s_delete_hot = Rhino.Resources.Assets.Rhino.Eto.Bitmaps.TryGet(Rhino.Resources.ResourceIds.Svg_namedItemDeleteHotSvg, new Size(16, 16)));

      if (icon == null)
        return;

      // Centers the icon in the 18-pixel box; a 16-pixel icon sits 1 pixel in from each edge.
      var x = rect.X + (rect.Width - icon.Width) / 2f;
      var y = rect.Y + (rect.Height - icon.Height) / 2f;
      g.DrawImage(icon, x, y);
    }

    /// <summary>
    /// Converts a System.Drawing color to an Eto color, passing the channels in Eto's red, green,
    /// blue, alpha order.
    /// </summary>
    static Color ToEto(System.Drawing.Color c)
      => Color.FromArgb(c.R, c.G, c.B, c.A);

    static double Clamp01(double v) => v < 0 ? 0 : (v > 1 ? 1 : v);
  }

  /// <summary>A simple click-to-select, flat list of rows used as the actions section of the gradient
  /// dropdown.</summary>
  internal sealed class GradientMenuActions : Drawable
  {
    public const int RowHeight = 24;

    readonly (string text, Action action)[] m_items;
    int m_hover = -1;

    public GradientMenuActions(params (string text, Action action)[] items)
    {
      m_items = items ?? Array.Empty<(string, Action)>();
      // The extra pixel is the top hairline, so rows start at y = 1.
      Height = m_items.Length * RowHeight + 1;
    }

    int ContentWidth => Math.Max(ClientSize.Width, 1);

    int RowAt(PointF pt)
    {
      // Subtracts the hairline before dividing. Example: y = 25 gives 24/24 = 1, so with a single
      // action it returns -1.
      int row = (int)((pt.Y - 1) / RowHeight);
      return row < 0 || row >= m_items.Length ? -1 : row;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      int row = RowAt(e.Location);
      if (row != m_hover)
      {
        m_hover = row;
        Invalidate();
      }
    }

    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      if (m_hover != -1)
      {
        m_hover = -1;
        Invalidate();
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (e.Buttons != MouseButtons.Primary)
        return;
      var row = RowAt(e.Location);
      if (row >= 0)
        m_items[row].action?.Invoke();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      var g = e.Graphics;
      g.FillRectangle(ThemeSettings.Content.Background, new RectangleF(0, 0, ContentWidth, Height));

      // Hairline separating the preset list above from the actions below.
      using (var pen = new Pen(ThemeSettings.Frame.Edge, 1))
        g.DrawLine(pen, 0, 0, ContentWidth, 0);

      var font = SystemFonts.Default();
      for (int i = 0; i < m_items.Length; i++)
      {
        var y = 1 + i * RowHeight;
        Color textColor = ThemeSettings.Content.Text.Enabled;
        if (i == m_hover)
        {
          g.FillRectangle(SystemColors.Highlight, new RectangleF(0, y, ContentWidth, RowHeight));
          textColor = SystemColors.HighlightText;
        }
        var measure = g.MeasureString(font, m_items[i].text);
        // Text is inset 8 pixels and centered vertically in its row using the measured text
        // height.
        g.DrawText(font, textColor, 8, y + (RowHeight - measure.Height) / 2, m_items[i].text);
      }
    }
  }
}
