/*
 * Paints one band cell as a gripper plus a tabbed control, either side by side or stacked
 * depending on IsVertical. The children are not built in the constructor; FlexControl.OnPaint
 * calls InitialiseControls the first time Children is empty. Both children share the view model
 * created here, and the draw methods expect the gripper at index 0 and the tabbed control at index
 * 1.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.UI.Flex;

internal class BandCell : FlexControl
{
    /// <summary>
    /// The View model for this control.
    /// </summary>
    public ContainerViewModel Model { get; }
    /// <summary>
    /// The Data model for the flex container.
    /// </summary>
    public ContainerData Data => Model?.Container;
    /// <summary>
    /// Flags whether we are in a vertical or horizontal band.
    /// </summary>
    public bool IsVertical { get; }


    public BandCell(ContainerData value, bool isVertical)
    {
        Model = new(value);
        IsVertical = isVertical;
    }

    private ToolbarSettings TS => ToolbarSettings.Instance;

    /// <summary>
    /// The amount of space this cell should be allocated.
    /// </summary>
    public float Share { get; set; }

    public override void OnPaint(PaintEventArgs e)
    {
        // This must run first, because on the first paint it records Bounds and creates the
        // children; without it both draw methods would return early.
        base.OnPaint(e);

        if (IsVertical is true) DrawVertical(e);
        else DrawHorizontal(e);
    }
    public override bool InitialiseControls()
    {
        // The order of the Add calls sets the indices the draw methods check: the gripper at 0 and
        // the tabbed control at 1.
        if (IsVertical is true)
        {
            var g = new VertGripper(Model);
            Children.Add(g);
        }
        else
        {
            var g = new HozGripper(Model);
            Children.Add(g);
        }

        var tab = new TabbedControl(Data);
        Children.Add(tab);


        return true;
    }

    private void DrawHorizontal(PaintEventArgs e)
    {
        if (Children.Count is not 2)
            return;

        if ((Children[0] as HozGripper) is not { } gripper)
            return;

        if ((Children[1] as TabbedControl) is not { } tabbed)
            return;

        // The gripper gets a strip at the origin that is gripper.Width (20) wide and as tall as
        // the clip, so a 200×40 clip gives it 20×40.
        PaintEventArgs GripEventArgs = new(
                e.Graphics,
                new(
                    0,
                    0,
                    gripper.Width,
                    e.ClipRectangle.Height
                )
            );

        gripper.OnPaint(GripEventArgs);

        // This moves the origin past the gripper so the tabbed control draws from its own 0,0 and
        // gets the remaining width, for example 180 of 200.
        e.Graphics.TranslateTransform(
            gripper.Width,
            0
        );

        PaintEventArgs TabEventArgs = new(
                e.Graphics,
                new(
                    0,
                    0,
                    e.ClipRectangle.Width - gripper.Width,
                    e.ClipRectangle.Height
                )
            );

        tabbed.OnPaint(TabEventArgs);
    }

    private void DrawVertical(PaintEventArgs e)
    {
        if (Children.Count is not 2)
            return;

        if ((Children[0] as VertGripper) is not { } gripper)
            return;

        if ((Children[1] as TabbedControl) is not { } tabbed)
            return;

        PaintEventArgs GripEventArgs = new(
                e.Graphics,
                new RectangleF(
                    e.ClipRectangle.TopLeft,
                    new PointF(
                        e.ClipRectangle.Width,
                        gripper.Height
                    )
                )
            );

        gripper.OnPaint(GripEventArgs);

        // This shifts drawing down by the gripper height (20). The tabbed control gets the
        // original args, so its clip rectangle keeps the full cell size.
        e.Graphics.TranslateTransform(
            0,
            gripper.Height
        );

        tabbed.OnPaint(e);
    }
}
