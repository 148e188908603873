/*
 * Paints one toolbar macro button with a default icon from the assembly's embedded resources,
 * adding a translucent white overlay while the pointer is over it. Entering cancels any pending
 * tooltip and returns a new 800-delay tooltip action to the caller. Leaving cancels that action
 * and hides the tooltip. The tooltip is one borderless form shared by every instance.
 */
using System;
using System.Linq;
using System.Reflection;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Structures;
using Rhino.Toolbars.Models;

namespace Rhino.Toolbars.UI.Flex;

internal class ToolbarIconControl : FlexControl
{
    public MacroIconViewModel Model { get; }
    public ToolbarIcon Data => Model?.Macro;

    public ToolbarIconControl(ToolbarIcon icon)
    {
        Model = new MacroIconViewModel(icon);
    }
    public override bool InitialiseControls() => false;

    /// <summary>
    /// Takes the first manifest resource whose name ends in DefaultIcon.png; with none, it returns
    /// a blank 64 by 64 RGBA bitmap. The icon is loaded anew on each call, and OnPaint calls this
    /// on every paint.
    /// </summary>
    private static Bitmap GetDefaultIcon()
    {
        var assembly = typeof(ToolbarIconControl).Assembly;
        var names = assembly.GetManifestResourceNames();
        string name = names.FirstOrDefault(n => n?.EndsWith("DefaultIcon.png") ?? false);
        if (string.IsNullOrEmpty(name))
            return new Bitmap(new Size(64, 64), PixelFormat.Format32bppRgba);

        var stream = assembly.GetManifestResourceStream(name);
        var i = new Bitmap(stream);
        return i;
    }

    private ToolbarSettings TS => ToolbarSettings.Instance;

    public override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        var icon = GetDefaultIcon();

        // Draws the 64 by 64 source region into an IconSize square offset by IconPadding on both
        // axes.
        var scope = new RectangleF(0, 0, 64, 64);
        var settings = ToolbarSettings.Instance;
        var iconSize = settings.IconSize;
        var location = new RectangleF(TS.IconPadding, TS.IconPadding, iconSize, iconSize);
        e.Graphics.DrawImage(icon, scope, location);

        if (MouseOver)
        {
            var c = Colors.White;
            // Alpha 120 of 255 leaves the icon visible under the hover fill.
            c.Ab = 120;
            e.Graphics.FillRectangle(c, e.ClipRectangle);
            e.Graphics.DrawRectangle(Colors.White, e.ClipRectangle);
        }
    }

    private UIDelayDrawAction ShowToolTips {get;  set; }

    public override IUIDrawAction OnMouseEnter(MouseEventArgs e)
    {
        MouseOver = true;

        if (ShowToolTips != null)
        {
            ShowToolTips.Cancel = true;
        }
        ShowToolTips = new UIDelayDrawAction(DrawToolTips, 800);
        return ShowToolTips;
    }

    /// <summary>
    /// Places the tooltip at the screen point of this control's bounds centre; Show is called only
    /// while the static Shown flag is false.
    /// </summary>
    private void DrawToolTips(Control control)
    {
        if (ToolTip.Content is Label l)
        {
            l.Text = Data.Name.GetText(Locale.English_US);
            ToolTip.Width = 300;
            ToolTip.Height = 40;
            ToolTip.Location = (Point)control.PointToScreen(Bounds.Center);
            ToolTip.Visible = true;
        }

        if (!Shown)
        {
            ToolTip.Show();
        }
    }

    public override IUIDrawAction OnMouseLeave(MouseEventArgs e)
    {
        MouseOver = false;
        if (ShowToolTips != null)
        {
            ShowToolTips.Cancel = true;
        }
        ToolTip.Visible = false;
        return UINoAction.None;
    }

    private static bool Shown { get; set; } = false;
    private static Form ToolTip { get; set; } = new Form{Content = new Label(), WindowStyle = WindowStyle.None};
}
