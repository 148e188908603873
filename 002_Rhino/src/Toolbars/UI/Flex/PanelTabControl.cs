/*
 * Wraps a panel item in a PanelViewModel and paints it as a purple fill of its clip rectangle;
 * InitialiseControls returns false and adds no children.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.UI.Flex;

internal sealed class PanelTabControl : FlexControl
{
    public PanelViewModel Model { get; }
    public PanelItem Data => Model?.Panel;

    public PanelTabControl(PanelItem data)
    {
        Model = new PanelViewModel(data);
    }

    public override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        e.Graphics.FillRectangle(Colors.Purple, e.ClipRectangle);
    }

    public override bool InitialiseControls() => false;
}
