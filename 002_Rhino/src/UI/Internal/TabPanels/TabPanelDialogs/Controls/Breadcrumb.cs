/*
 * Draws a clickable arrow-shaped label in the navigation trail and, when the mouse is released,
 * switches the shared explorer view model to the level named by its text. The outline comes from a
 * static cache keyed only by the start flag, so the path built from the first control of each kind
 * is reused by every later one. OnSizeChanged forces the size back to 26 high and 40 or 120 wide,
 * which keeps that cached geometry matching each control.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.Extensions;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.TabPanelDialogs.Controls;

/// <summary>
/// Label button used to switch between nav views
/// </summary>
internal sealed class Breadcrumb : Drawable
{
    private RuiExplorerViewModel? Model => DataContext as RuiExplorerViewModel;

    private static ToolbarSettings TS => ToolbarSettings.Instance;

    public string Name { get; set; } = string.Empty;
    public bool Start { get; set; } = false;

    /// <summary>
    /// Static and shared by all instances, so it holds at most two paths: one for start crumbs and
    /// one for the others.
    /// </summary>
    private static Dictionary<bool, GraphicsPath> Paths { get; } = [];

    public Breadcrumb()
    {
        Cursor = Cursors.Pointer;
    }

    /// <summary>
    /// Shrinks the box by one pixel per side, then traces a flat top running to a right-hand point;
    /// non-start crumbs add a left notch so they nest into the previous crumb. For width 120 and
    /// height 26 the box becomes 118 by 24, the point begins at x=106 and its tip sits at x=117,
    /// y=12. Width and height only matter on the first build for each flag.
    /// </summary>
    private static GraphicsPath GetPath(int width, int height, bool start)
    {
        var offset = 1;
        width -= offset * 2;
        height -= offset * 2;

        if(!Paths.TryGetValue(start, out var path))
        {
            path = new GraphicsPath();
            path.MoveTo(offset, offset);
            path.LineTo(width - height / 2f, offset);
            path.LineTo(width - offset, height / 2f);
            path.LineTo(width - height / 2f, height);
            path.LineTo(offset, height);
            if (!start)
                path.LineTo(height / 2f, height / 2f);
            path.CloseFigure();
            Paths.Add(start, path);
        }
        return path;
    }

    /// <summary>
    /// Draws a rectangle, half triangle point shape
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        // Clip is reset and the surface cleared to transparent, so the area outside the arrow
        // shows what lies behind it.
        e.Graphics.ResetClip();
        e.Graphics.Clear(Colors.Transparent);
        var path = GetPath(Width, Height, Start);
        e.Graphics.FillPath(Colors.Gray, path);
        e.Graphics.DrawPath(Colors.Black, path);

        var pathBounds = path.Bounds;
        // Text is centred on the path's bounds rather than the control's bounds.
        e.Graphics.DrawCenteredText(pathBounds, Name, TS.Style.TextDark, 12, true, true);
    }

    protected override void OnSizeChanged(System.EventArgs e)
    {
        base.OnSizeChanged(e);
        // Fixed sizes keep every control the same shape as the cached path built from the first
        // size seen.
        Height = 26;
        Width = Start ? 40 : 120;
        MinimumSize = new Size(Width, Height);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);

       // Names are compared case-insensitively; any other name leaves Current unchanged.
       Model.Current = Name?.ToLowerInvariant() switch
        {
            "overview" => RuiExplorerViewModel.CurrentContainer.Overview,
            "rui" => RuiExplorerViewModel.CurrentContainer.Rui,
            "toolbar" => RuiExplorerViewModel.CurrentContainer.ToolBar,
            "icon" => RuiExplorerViewModel.CurrentContainer.Icon,
            _ => Model.Current
        };
    }
}
