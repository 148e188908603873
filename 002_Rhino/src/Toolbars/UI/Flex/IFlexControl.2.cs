/*
 * Contracts for flex controls: bounds, child controls, enabled and visible state, painting, and
 * mouse handlers that return draw actions. A draw action can be cancelled or invoked on a control.
 * Also defines an action priority scale.
 */
using Eto.Drawing;

using Eto.Forms;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Nodes;

namespace Rhino.Toolbars.UI.Flex
{
    internal interface IFlexControl
    {
        RectangleF Bounds { get; set; }

        List<IFlexControl> Children { get; }

        bool Enabled { get; set; }

        bool Visible { get; set; }
        void OnPaint(PaintEventArgs e);

        IUIDrawAction OnMouseEnter(MouseEventArgs e);

        IUIDrawAction OnMouseLeave(MouseEventArgs e);

        IUIDrawAction OnClick(MouseEventArgs e);

        bool InitialiseControls();
    }

    internal interface IUIDrawAction
    {
        bool Cancel { get; set; }
        void Invoke(Control control);
    }

    internal enum UIActionPriority
    {
        /// <summary>
        /// Critical is zero, so it is the enum's default value.
        /// </summary>
        Critical = 0,
        NiceToHave = 1,
        Excessive = 2,
    }
}
