using Eto.Drawing;
using Eto.Forms;
using Rhino.Toolbars.Flex;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.UI.Flex;

internal class VertGripper : FlexControl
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
    /// The gripper is this many pixels tall. If anything is explicitly drawn outside of this, its irrelevant.
    /// </summary>
    public int Height { get; } = 20;

    public VertGripper(ContainerViewModel model)
    {
        Model = model;

        TabSide = FlexExtensions.ResolveTabSide(Data);
    }

    private ToolbarSettings TS => ToolbarSettings.Instance;


    public override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);

        // The rounded shape covers the whole clip rectangle it is given, so its size depends on
        // the rectangle BandCell passes in.
        var gp = GraphicsPath.GetRoundRect(e.ClipRectangle, TS.TabRadius);
        
        e.Graphics.FillPath(TS.Background, gp);
        e.Graphics.DrawPath(TS.Border, gp);
    }

    public override bool InitialiseControls()
    {
        return false;
    }
}
