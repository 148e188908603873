/*
 * Draws a chevron-shaped breadcrumb trail and turns mouse input into navigation on the explorer
 * view model. SetCrumbs stores the crumbs and sets the strip height, then LayoutCrumbs turns them
 * into fitted display strings (Display) and cumulative cell edges (Offsets), which OnPaint and
 * HitTest both read. LayoutCrumbs therefore has to run after every change to Crumbs or Width,
 * before painting or hit testing. A primary click on a crumb activates its page. An alternate
 * click builds a context menu of sibling files, toolbars or toolbar items, keyed on the crumb's
 * page id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Eto.Drawing;
using Eto.Forms;

using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;

using static Rhino.UI.Internal.TabPanels.ToolbarCommandExtensions;

using ButtonMenuItem = Eto.Forms.ButtonMenuItem;
using ContextMenu = Eto.Forms.ContextMenu;
using PaintEventArgs = Eto.Forms.PaintEventArgs;
using SeparatorMenuItem = Eto.Forms.SeparatorMenuItem;

namespace Rhino.UI.Internal.TabPanelDialogs.RuiExplorer;

/// <summary>
/// Breadcrumb trail across the top of the explorer page: File &gt; Toolbars &gt; Toolbar &gt; ..., each
/// crumb showing the element's name in the toolbar style colors.
/// </summary>
internal sealed class BreadcrumbStrip : Drawable
{
    private Font? font;

    /// <summary>
    /// Horizontal depth of each chevron point, shared by the painting, the layout padding and the
    /// slanted hit test.
    /// </summary>
    private const float ChevronDepth = 7f;
    private const float TextPad = 10f;
    private const float VerticalPad = 5f;
    private const float Inset = 1f;

    private RuiExplorerViewModel Model { get; }
    private Font BaseFont => font ??= new Label().Font;

    private List<CrumbData> Crumbs { get; } = [];
    /// <summary>
    /// Cumulative left edge of each cell; after layout it holds Crumbs.Count + 1 entries, starting
    /// at 0 and ending at the total trail width. Seeding it with 0 keeps Offsets[^1] valid when
    /// there are no crumbs.
    /// </summary>
    private List<float> Offsets { get; } = [0f];
    private List<string> Display { get; } = [];

    private float StripHeight { get; set; } = 24f;
    /// <summary>
    /// Index of the hovered crumb, or -1; only interactive (non-Ghost) crumbs can become hovered.
    /// </summary>
    private int Hover { get; set; } = -1;

    public BreadcrumbStrip(RuiExplorerViewModel model)
    {
        Model = model;
        BackgroundColor = Colors.Transparent;
        MouseMove += OnMouseMove;
        MouseLeave += OnMouseLeave;
        // Both handlers are subscribed to MouseUp and run in subscription order, so on an
        // alternate-button release OnMouseDown builds the context menu before OnMouseUp shows it.
        MouseUp += OnMouseDown;
        MouseUp += OnMouseUp;
        SizeChanged += (_, _) =>
        {
            LayoutCrumbs(Width);
            Invalidate();
        };
    }

    public void SetCrumbs(IReadOnlyList<CrumbData> crumbs)
    {
        Crumbs.Clear();
        Crumbs.AddRange(crumbs);
        Hover = -1;
        // The strip is one text line tall plus TextPad, rounded up; a caption 15.3 high gives
        // Math.Ceiling(25.3) = 26.
        var captionHeight = BaseFont.MeasureString("Ag").Height;
        StripHeight = (float)Math.Ceiling(captionHeight + TextPad);
        Height = (int)StripHeight;
        LayoutCrumbs(Width);
        Invalidate();
    }

    /// <summary>
    /// Returns the last crumb whose item is Active, or -1 when none is, in which case no crumb gets
    /// the current highlight or protection from shrinking.
    /// </summary>
    private int CurrentIndex()
    {
        var current = -1;
        for (var i = 0; i < Crumbs.Count; i++)
        {
            if (Crumbs[i].Item.Active)
                current = i;
        }

        return current;
    }

    private static bool IsInteractive(CrumbData crumb) => crumb.Style != CrumbStyle.Ghost;

    /// <summary>
    /// Lays the crumbs out to fit availableWidth, shrinking the widest names (the current crumb last)
    /// and ellipsizing them while the trail is too wide.
    /// </summary>
    private void LayoutCrumbs(int availableWidth)
    {
        Offsets.Clear();
        Offsets.Add(0f);
        Display.Clear();
        if (Crumbs.Count == 0)
            return;

        var measureFont = BaseFont;
        var widths = new float[Crumbs.Count];
        for (var i = 0; i < Crumbs.Count; i++)
            widths[i] = measureFont.MeasureString(Crumbs[i].Name).Width;

        // Reserves 20 per crumb for its chevron and margins, plus one trailing chevron. This
        // matches the 20 that the offsets loop adds after each crumb's text.
        var padding = (Crumbs.Count * 20f) + ChevronDepth;
        var total = widths.Sum();
        // A width of 0 (before the control is sized) skips shrinking, and names are laid out at
        // full width.
        if (availableWidth > 0 && total + padding > availableWidth)
        {
            // No crumb is shrunk below the width of a lone ellipsis.
            var floor = measureFont.MeasureString("…").Width;
            var budget = Math.Max(0f, availableWidth - padding);
            var current = CurrentIndex();
            var sum = total;
            // Example: widths 60, 120 and 80 with a padding of 67 in a width of 250 give a budget
            // of 183 and an excess of 77. The widest non-current crumb (120) loses 77, becomes 43,
            // and the loop ends.
            while (sum > budget)
            {
                var i = WidestReducible(widths, floor, current);
                if (i < 0)
                    i = WidestReducible(widths, floor, -1);   // only the current crumb is left to shrink
                if (i < 0)
                    break;

                // Takes only what is still needed, or what is left above the floor, so widths
                // never drop below the ellipsis width.
                var reduction = Math.Min(widths[i] - floor, sum - budget);
                widths[i] -= reduction;
                sum -= reduction;
            }
        }

        var acc = 0f;
        for (var i = 0; i < Crumbs.Count; i++)
        {
            var display = Ellipsize(Crumbs[i].Name, widths[i], measureFont);
            Display.Add(display);
            // Offsets advance by the measured width of the ellipsized text rather than by
            // widths[i], because Ellipsize can return a string narrower than its allowance.
            acc += measureFont.MeasureString(display).Width + 20f;
            Offsets.Add(acc);
        }
    }

    /// <summary>
    /// Returns the index of the widest entry strictly wider than floor, ignoring index skip; -1 for
    /// skip matches nothing. Returns -1 when every other entry is already at the floor.
    /// </summary>
    private static int WidestReducible(float[] widths, float floor, int skip)
    {
        var best = -1;
        var bestWidth = floor;
        for (var i = 0; i < widths.Length; i++)
        {
            if (i != skip && widths[i] > bestWidth)
            {
                bestWidth = widths[i];
                best = i;
            }
        }

        return best;
    }

    private static string Ellipsize(string text, float maxWidth, Font measureFont)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        if (measureFont.MeasureString(text).Width <= maxWidth)
            return text;

        // Drops characters from the end one at a time and returns the longest prefix that still
        // fits with an ellipsis appended.
        for (var i = text.Length - 1; i > 0; i--)
        {
            var candidate = text[..i] + "…";
            if (measureFont.MeasureString(candidate).Width <= maxWidth)
                return candidate;
        }

        // If even one character plus the ellipsis is too wide, the lone ellipsis is returned
        // whatever its width.
        return "…";
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        if (Crumbs.Count == 0)
            return;

        e.Graphics.ResetClip();
        var graphics = e.Graphics;
        graphics.AntiAlias = true;

        var style = ToolbarSettings.Instance.Style;
        const float arrow = ChevronDepth;
        var h = StripHeight;
        const float top = Inset;
        var bottom = h - Inset;
        var mid = h / 2f;
        // Right edge of the last cell, where the trailing chevron of the outline starts.
        var end = Offsets[^1] + Inset;
        var currentIndex = CurrentIndex();

        for (var i = 0; i < Crumbs.Count; i++)
        {
            // The current crumb takes precedence over hover when both apply to the same index.
            var fill = i == currentIndex ? style.EnabledHoverBorder
                : i == Hover ? style.EnabledHoverBackground
                : Colors.Transparent;
            graphics.FillPath(fill.GetBrush(), CellPath(i, h));
        }

        var linePen = style.Border.GetPen(1f);
        var outline = new GraphicsPath();
        // One outline around the whole trail, with a flat left edge and a pointed right end.
        outline.AddLines([
            new PointF(Inset, top), new PointF(end, top), new PointF(end + arrow, mid),
            new PointF(end, bottom), new PointF(Inset, bottom),
        ]);
        outline.CloseFigure();
        graphics.DrawPath(linePen, outline);

        // Each crumb after the first gets a chevron line at its left edge, drawn in the border
        // pen.
        for (var i = 1; i < Crumbs.Count; i++)
        {
            var x = Offsets[i] + Inset;
            graphics.DrawLines(linePen, [
                new PointF(x, top), new PointF(x + arrow, mid), new PointF(x, bottom),
            ]);
        }

        var baseFont = BaseFont;
        for (var i = 0; i < Crumbs.Count; i++)
        {
            var crumb = Crumbs[i];
            var textColor = crumb.Style switch
            {
                CrumbStyle.Ghost or CrumbStyle.NotSupported => style.DisabledText,
                _ => i == currentIndex ? Colors.White : style.Text,
            };

            var fontStyle = crumb.Style == CrumbStyle.Ghost ? FontStyle.Italic : FontStyle.None;
            var decoration = i == Hover && IsInteractive(crumb) ? FontDecoration.Underline : FontDecoration.None;
            // A new Font is created only for italic (ghost) or underlined (hovered) text;
            // otherwise the shared base font is reused.
            var font = fontStyle == FontStyle.None && decoration == FontDecoration.None
                ? baseFont
                : new Font(baseFont.Family, baseFont.Size, fontStyle, decoration);

            var display = Display[i];
            var size = font.MeasureString(display);
            // Text is centred in the cell shifted right by the chevron depth. A cell from 0 to 80
            // centres its text at 0 + 7 + 40 = 47.
            var center = Offsets[i] + arrow + ((Offsets[i + 1] - Offsets[i]) / 2f);
            graphics.DrawText(font, textColor.GetBrush(), new PointF(center - (size.Width / 2f), (StripHeight - size.Height) / 2f), display);
        }
    }

    private static Color WithAlpha(Color col, int index)
    {
        var alpha = index switch
        {
            0 => 0.2f,
            1 => 0.4f,
            2 => 0.6f,
            3 => 0.8f,
            _ => 1.0f,
        };
        return new Color(col.R, col.G, col.B, alpha);
    }

    /// <summary>
    /// Builds the fill shape of one cell with a pointed right end. Every cell except the first also
    /// gets a notch at its left edge so that it nests into the previous chevron.
    /// </summary>
    private GraphicsPath CellPath(int index, float h)
    {
        var left = Offsets[index] + Inset;
        var right = Offsets[index + 1] + Inset;
        var mid = h / 2f;
        var path = new GraphicsPath();
        path.AddLines([new PointF(left, Inset), new PointF(right, Inset), new PointF(right + ChevronDepth, mid), new PointF(right, h - Inset), new PointF(left, h - Inset)]);
        if (index > 0)
        {
            path.AddLines([new PointF(left + ChevronDepth, mid)]);
        }

        path.CloseFigure();
        return path;
    }

    private int HitTest(PointF point)
    {
        if (Crumbs.Count == 0)
            return -1;

        var h = StripHeight;
        if (point.Y < 0f || point.Y > h)
            return -1;

        // Undoes the chevron slant so that cell edges become vertical: the shift is ChevronDepth
        // at mid-height and 0 at the top and bottom. With h = 24, a point at Y = 12 is shifted by
        // 7, and a point at Y = 0 is not shifted.
        var px = point.X - (ChevronDepth * (1f - (Math.Abs((2f * point.Y) - h) / h)));
        var total = Offsets[^1];
        if (px < 0f || px > total)
            return -1;

        for (var i = 0; i < Crumbs.Count; i++)
        {
            var isLast = i == Crumbs.Count - 1;
            // Cells are half-open intervals, except that the last includes its right edge, so a
            // point on a shared boundary belongs to the right-hand cell.
            if (px >= Offsets[i] && (isLast ? px <= Offsets[i + 1] : px < Offsets[i + 1]))
                return i;
        }

        return -1;
    }

    private void OnMouseMove(object? sender, MouseEventArgs e)
    {
        var hit = HitTest(e.Location);
        var hover = hit >= 0 && IsInteractive(Crumbs[hit]) ? hit : -1;
        if (hover == Hover)
            return;

        Hover = hover;
        Cursor = hover >= 0 ? Cursors.Pointer : Cursors.Default;
        Invalidate();
    }

    private void OnMouseLeave(object? sender, MouseEventArgs e)
    {
        Cursor = Cursors.Default;
        if (Hover == -1)
            return;

        Hover = -1;
        Invalidate();
    }

    private void OnMouseDown(object? sender, MouseEventArgs e)
    {
        // Only the alternate (usually right) button builds a menu; the primary button is handled
        // in OnMouseUp.
        if (e.Buttons != MouseButtons.Alternate)
            return;

        var index = HitTest(e.Location);
        if (index < 0)
            return;

        var crumb = Crumbs[index];

        if (!IsInteractive(crumb))
            return;

        // The page id chooses the menu: RUI files for the overview, the current file's toolbars,
        // or the current toolbar's items. Any other id gives an empty menu.
        var list = crumb.Item.Id switch
        {
            "overview" => RuiList(crumb),
            "all-toolbars" => ToolbarList(crumb),
            "toolbar" => ToolbarItemList(crumb),
            _ => [],
        };
        ContextMenu = list.CreateContextMenu();
    }

    private IEnumerable<MenuItem> ToolbarItemList(CrumbData crumb)
    {
        // Lists the items of the toolbar that contains the current node; separators stay in place
        // so the menu mirrors the toolbar's layout.
        if (!crumb.Item.Page.Context.Current.TryGetParent(out NewToolBar? toolbar))
            yield break;

        foreach (var item in toolbar.Items)
        {
            if (item.IsSeparator())
            {
                yield return new SeparatorMenuItem();
            }
            else
            {
                // Choosing an entry opens the crumb's first child page, or the crumb's own page
                // when it has no children, with that node as context.
                var theItem = new ButtonMenuItem((_, _) => SetPageAndContext(crumb.Item.Children.FirstOrDefault() ?? crumb.Item, item)) { Text = item.Name.GetText() };
                yield return theItem;
            }
        }
    }

    private IEnumerable<MenuItem> ToolbarList(CrumbData crumb)
    {
        if (!crumb.Item.Page.Context.Current.TryGetParent(out RuiFile? file))
            yield break;

        // Toolbars are listed alphabetically by display name rather than in file order.
        foreach (var toolbar in file.Toolbars.OrderBy(i => i.Name.GetText()))
        {
            var item = new ButtonMenuItem((_, _) => SetPageAndContext(crumb.Item.Children.FirstOrDefault() ?? crumb.Item, toolbar)) { Text = toolbar.Name.GetText() };
            yield return item;
        }
    }

    private IEnumerable<MenuItem> RuiList(CrumbData crumb)
    {
        foreach (var file in RuiCache.GlobalInstance.Files)
        {
            var item = new ButtonMenuItem((_, _) => SetPageAndContext(crumb.Item.Children.FirstOrDefault() ?? crumb.Item, file)) { Text = file.Alias + ".rui" };
            yield return item;
        }
    }

    /// <summary>
    /// Clears the UI state before switching, then selects a NonExistantNode afterwards, so nothing
    /// from the previous page stays selected.
    /// </summary>
    private void SetPageAndContext(PageTreeItem item, IToolbarNode context)
    {
        Model.Instance?.UIState?.Clear();
        Model.SetCurrent(context, item.Id);
        Model.Instance?.UIState?.SetSelected(new NonExistantNode());
    }

    private void OnMouseUp(object? sender, MouseEventArgs e)
    {
        if (e.Buttons == MouseButtons.Alternate)
        {
            if (ContextMenu is null)
                return;

            ContextMenu.Show();
            // After the menu closes, ContextMenu is replaced by a new empty menu.
            ContextMenu.Closed += (_, _) => ContextMenu = new();
            return;
        }

        if (e.Buttons != MouseButtons.Primary)
            return;

        var index = HitTest(e.Location);
        if (index < 0)
            return;

        var crumb = Crumbs[index];

        if (!IsInteractive(crumb))
            return;

        // A primary click activates the crumb's page and then selects that page's current context
        // node.
        Model.Instance?.UIState?.Clear();

        Model.SetActivePageItem(crumb.Item);
        Model.Instance?.UIState?.SetSelected(Model.CurrentPage?.Context?.Current);
    }
}
