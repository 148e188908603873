using Eto.Drawing;
using Eto.Forms;
using Rhino.Toolbars.Flex;

namespace Rhino.Toolbars.UI.Flex;

/// <summary>
/// Shared contract for lightweight elements that draw and take input inside one Eto Drawable rather
/// than being native controls.
/// </summary>
internal interface IFlexControl
{
    /// <summary>
    /// Whether this control is enabled.
    /// </summary>
    public bool Enabled { get; set; }

    /// <summary>
    /// True = visible, False = Invisible.
    /// <para>By default, Flex Controls don't have collapsable geometry,
    /// therefor when they are visible, they have geometry and 
    /// when they are invisible, they don't get geometry.</para>
    /// </summary>
    public bool Visible { get; set; }

    /// <summary>
    /// The bounds of this control, forming a rect to draw and bounce clicks in.
    /// <para>These bounds include all children within their SHARE area, so clicks outside of the Bounds area are not received.</para>
    /// </summary>
    public RectangleF Bounds { get; set; }

    /// <summary>
    /// All child controls that may be drawn and clicked.
    /// </summary>
    List<IFlexControl> Children { get; }

    /// <summary>
    /// Called during the OnPaint event of the Eto Drawable.
    /// </summary>
    /// <param name="e"><seealso cref="Eto.Forms.PaintEventArgs"/></param>
    void OnPaint(PaintEventArgs e);
    /// <summary>
    /// Called During the OnMouseDown event of the Drawable.
    /// <para>The returned action describes how the form should be redrawn.</para>
    /// </summary>
    /// <param name="e"><seealso cref="Eto.Forms.MouseEventArgs"/></param>
    IUIDrawAction? OnClick(MouseEventArgs e);

    /// <summary>
    /// Called During the OnMouseEnter event of the Drawable
    /// </summary>
    IUIDrawAction? OnMouseEnter(MouseEventArgs e);
    /// <summary>
    /// Called During the OnMouseLeave event of the Drawable
    /// </summary>
    IUIDrawAction? OnMouseLeave(MouseEventArgs e);
}

internal abstract class FlexControl : IFlexControl
{
    /// <summary>
    /// Whether this control is enabled.
    /// </summary>
    public bool Enabled { get; set; } = true;

    /// <summary>
    /// True = visible, False = Invisible.
    /// <para>By default, Flex Controls don't have collapsable geometry,
    /// therefor when they are visible, they have geometry and 
    /// when they are invisible, they don't get geometry.</para>
    /// </summary>
    public bool Visible { get; set; } = true;

    /// <summary>
    /// The bounds of this control, forming a rect to draw and bounce clicks in.
    /// <para>These bounds include all children within their SHARE area, so clicks outside of the Bounds area are not received.</para>
    /// </summary>
    public RectangleF Bounds { get; set; } = RectangleF.Empty;

    /// <summary>
    /// All child controls that may be drawn and clicked.
    /// </summary>
    public List<IFlexControl> Children { get; } = [];
    /// <summary>
    /// True when the mouse is hovered over.
    /// </summary>
    protected bool MouseOver { get; set; } = false;

    /// <summary>
    /// Called during the OnPaint event of the Eto FlexDrawable.
    /// </summary>
    /// <param name="e"><seealso cref="Eto.Forms.PaintEventArgs"/></param>
    public virtual void OnPaint(PaintEventArgs e)
    {
        // Bounds are recorded on every paint, so hit testing uses the geometry from the last
        // paint.
        Bounds = e.GetTrueBounds();

        // Children are built lazily on the first paint. A control whose InitialiseControls adds
        // nothing, such as the grippers, gets this call again on every paint.
        if (Children.Count is 0)
            InitialiseControls();
    }
    /// <summary>
    /// Will be called if Children yet to be initialised. 
    /// </summary>
    public abstract bool InitialiseControls();
    /// <summary>
    /// Called During the OnMouseDown event of the Drawable.
    /// <para>The returned action describes how the form should be redrawn.</para>
    /// </summary>
    /// <param name="e"><seealso cref="Eto.Forms.MouseEventArgs"/></param>
    public virtual IUIDrawAction OnClick(MouseEventArgs e) => UINoAction.None;
    /// <summary>
    /// Called During the OnMouseEnter event of the Drawable
    /// </summary>
    public virtual IUIDrawAction OnMouseEnter(MouseEventArgs e) => UINoAction.None;
    /// <summary>
    /// Called During the OnMouseLeave event of the Drawable
    /// </summary>
    public virtual IUIDrawAction OnMouseLeave(MouseEventArgs e) => UINoAction.None;
}
