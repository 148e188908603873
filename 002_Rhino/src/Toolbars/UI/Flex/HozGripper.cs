using Eto.Drawing;
using Eto.Forms;
using Rhino.Toolbars.Flex;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.UI.Flex;

internal class HozGripper : FlexControl
{
    /// <summary>
    /// The ViewModel instance related to this class.
    /// </summary>
    public ContainerViewModel Model { get; }
    /// <summary>
    /// THe DataModel instance related to this class.
    /// </summary>
    public ContainerData Data => Model?.Container;
    /// <summary>
    /// All Flex Containers have a "side" that is conditionally rendered with different styling to give that "Tab" effect.
    /// <para>This self-resolves when the container data is set.</para>
    /// </summary>
    FlexExtensions.TabRenderSide TabSide { get; set; } = FlexExtensions.TabRenderSide.None;

    /// <summary>
    /// The gripper is this many pixels wide. If anything is explicitly drawn outside of this, its irrelevant.
    /// </summary>
    public int Width { get; } = 20;

    public HozGripper(ContainerViewModel model)
    {
        Model = model;

        // TabSide is set once here from the data present at construction.
        TabSide = FlexExtensions.ResolveTabSide(Data);
    }

    private ToolbarSettings TS => ToolbarSettings.Instance;


    public override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);

        // Every TabSide case currently gives the same bounds, the full clip rectangle.
        var bounds = TabSide switch
        {
            FlexExtensions.TabRenderSide.None => e.ClipRectangle,
            FlexExtensions.TabRenderSide.Right or FlexExtensions.TabRenderSide.Left => e.ClipRectangle,
            _ => e.ClipRectangle
        };

        // The rounded path is filled and then outlined, so the border is drawn over the fill.
        var gp = GraphicsPath.GetRoundRect(bounds, TS.TabRadius);

        e.Graphics.FillPath(TS.Background, gp);
        e.Graphics.DrawPath(TS.Border, gp);
    }

    public override bool InitialiseControls()
    {
        return false;
    }
}
