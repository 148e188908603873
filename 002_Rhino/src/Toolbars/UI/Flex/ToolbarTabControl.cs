/*
 * Shows a toolbar's items as a grid of icon controls, laid out by hand while painting. The
 * constructor wraps the toolbar in a view model. InitialiseControls adds one icon control per
 * toolbar item. OnPaint then walks those icons left to right and top to bottom, painting each into
 * a square cell sized from the shared toolbar settings.
 */
using System.Linq;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.UI.Flex;

internal class ToolbarTabControl : FlexControl
{
    public ToolbarViewModel Model { get; }

    public Toolbar Data => Model?.Bar;

    public ToolbarTabControl(Toolbar data)
    {
        Model = new ToolbarViewModel(data);
    }

    public override bool InitialiseControls()
    {
        // Only ToolbarItem children get an icon, and other child kinds are skipped.
        foreach (ToolbarItem i in Data.Children.OfType<ToolbarItem>())
        {
            var icon = new ToolbarIconControl(i.Icon);
            Children.Add(icon);
        }

        return true;
    }

    private ToolbarSettings TS => ToolbarSettings.Instance;

    public override void OnPaint(Eto.Forms.PaintEventArgs e)
    {
        base.OnPaint(e);

        e.Graphics.SetClip(e.ClipRectangle);

        e.Graphics.SaveTransform();

        // Recreating FlowLayout as I can't seem to get it to work easily
        int size = TS.IconSize + (TS.IconPadding * 2);
        var con = Children.OfType<ToolbarIconControl>().ToArray();
        // One set of paint arguments at the origin is reused for every icon, and the transform
        // alone places it. For example, an icon size of 24 with padding 4 gives 32-pixel cells.
        var rect = new Eto.Forms.PaintEventArgs(e.Graphics, new Eto.Drawing.RectangleF(0, 0, size, size));
        int j = 0;
        for (float y = 0; y < e.ClipRectangle.Height; y += size)
        {
            if (j >= con.Length)
            {
                break;
            }
            // Past the first row, a row is drawn only if at least a full cell of height remains
            // below it, so the first row always shows.
            if (y > 0 && e.ClipRectangle.Height - y < size)
            {
                break;
            }
            e.Graphics.SaveTransform();
            for (int x = 0; x < e.ClipRectangle.Width; x += size)
            {
                if (j >= con.Length)
                {
                    break;
                }
                // Only whole cells are drawn. A width of 100 with 32-pixel cells draws at x = 0,
                // 32 and 64, then stops at 96 with 4 pixels left.
                if (e.ClipRectangle.Width - x < size)
                {
                    break;
                }
                var c = con[j++];
                // A null entry still uses up an index but does not move the transform, so the next
                // icon lands in the same cell.
                if (c == null)
                {
                    continue;
                }
                c.OnPaint(rect);

                e.Graphics.TranslateTransform(size, 0);
            }
            // Restoring goes back to the start of the row before stepping down one cell.
            e.Graphics.RestoreTransform();
            e.Graphics.TranslateTransform(0, size);
        }
        // Undoes the save made before the rows, leaving the graphics transform as it was received.
        e.Graphics.RestoreTransform();
        e.Graphics.ResetClip();
    }
}
