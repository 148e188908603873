/*
 * Draws the row's gradient as a bar inside a grid cell, with a square gripper for each stop, and
 * lets a double-click recolor a stop. Gripper positions and colors are rebuilt from the gradient
 * in Reload, on a data context change and again on every paint, so they follow the current size
 * and stops. Double-clicking a gripper opens a modal color dialog. Each color change there adds a
 * stop at that offset with the new color, then reloads and repaints this control and the
 * workspace.
 */
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.TabPanels.SvgEditor.Attributes;
using System;
using System.Collections.Generic;

namespace Rhino.UI.Internal.TabPanels.SvgEditor
{
    internal sealed class GradientPickerCell : CustomCell
    {
        protected override Control OnCreateCell(CellEventArgs args)
        {
            return new GradientPicker();
        }
        protected override void OnConfigureCell(CellEventArgs args, Control control)
        {
            control.DataContext = args.Item;
        }
    }
    internal sealed class GradientPicker : Drawable
    {
        private List<Stop> Stops { get; set; } = new List<Stop>();
        private float LargeGripper { get; } = 12;
        /// <summary>
        /// With a 12px gripper this is 8px, so a gripper centred on either end of the bar stays
        /// inside the control with 2px to spare.
        /// </summary>
        private float Inset => LargeGripper / 2 + 2;
        private RectangleF InnerBounds 
        { 
            get
            {
                float h = 36;
                // At the default height of 40, y is (40 - 36) / 2 = 2; a control shorter than 36
                // would give a negative y, which is replaced by 7.
                float y = (Height - h) / 2;
                if (y < 0) { y = 7; }
                // At the default width of 100, the bar runs from x 8 with width 84.
                return new RectangleF(Inset, y, Width - Inset * 2, h);
            }
        }
        private InteractiveSvgGradientElement Element => DataContext as InteractiveSvgGradientElement;
        private ISvgGradient Gradient => Element?.InternalObject as ISvgGradient;
        private static Pen Border => SvgStyles.Instance.GetPen(SvgStyles.Instance.WorkspaceForeground, 2);
        public GradientPicker()
        {
            Height = 40;
            Width = 100;
            DataContextChanged += Reload;
        }
        private void Reload(object sender, EventArgs e)
        {
            if (Gradient is null) { return; }
            Stops.Clear();
            float start = InnerBounds.Left;
            float end = InnerBounds.Right;
            // Radial gradients spread their offsets over the left half of the bar only; with start
            // 8 and end 50, an offset of 0.5 lands at 29.
            if (Gradient is RadialGradientFill) { end = InnerBounds.MiddleX; }
            float dist = end - start;
            var stops = Gradient.GetStops();
            for (var i = 0; i < stops.Count; ++i)
            {
                var stop = stops[i];
                var pos = (float)stop.Offset.Value;
                // For a linear gradient with start 8 and dist 84, an offset of 0.25 places the
                // gripper centre at 8 + 21 = 29.
                var start1 = start + dist * pos;
                var rect = RectangleF.FromCenter(new PointF(
                    start1, 
                    InnerBounds.MiddleY), 
                    new SizeF(LargeGripper, LargeGripper));
                var fill = GetFill(stop.Color);
                var border = GripperBorder(stop.Color);
                Stops.Add(new Stop(rect, stop, fill, border));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Gradient is null) { return; }
            if (Stops is null) { return; }
            // Stops are rebuilt on every paint, so grippers follow resizes and stop edits made
            // elsewhere.
            Reload(this, e);
            var brush = ElementDisplay.GetGradientBrush(Gradient, false, InnerBounds);
            e.Graphics.FillRectangle(brush, InnerBounds);
            e.Graphics.DrawRectangle(Border, InnerBounds);
            foreach (var stop in Stops)
            {
                e.Graphics.FillRectangle(stop.Fill, stop.Bounds);
                e.Graphics.DrawRectangle(stop.Border, stop.Bounds);
            }
        }
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (Element == null) { return; }
            for (var i = 0; i < Stops.Count; i++)
            {
                var stop = Stops[i];
                // The first gripper containing the point wins, so where grippers overlap, the stop
                // with the lower index is edited.
                if(!stop.Bounds.Contains(e.Location)) { continue; }
                var dialog = new ColorDialog()
                {
                    AllowAlpha = true,
                    Color = stop.Source.Color
                };
                // The handler captures this stop's copy, so every color picked during the dialog
                // is applied at the offset the stop had when the dialog opened.
                dialog.ColorChanged += (s, args) =>
                {
                    if (Gradient == null) { return; }
                    Element.AddStop(new SvgStop(stop.Source.Offset, dialog.Color));
                    Reload(this, args);
                    Invalidate(true);
                    SvgWorkspace ws = ParentWindow?.FindChild<SvgWorkspace>();
                    if (ws != null)  ws?.Invalidate(true);
                };
                // The loop returns after the dialog closes, so one double-click edits at most one
                // stop.
                dialog.ShowDialog(ParentWindow);
                return;
            }
            return;
        }
        private static Pen GripperBorder(Color color)
        {
            Pen border;
            // A zero-alpha stop gets a black border over the transparent texture; a near-black
            // color (K above 0.9) gets a white border so the gripper stays visible.
            if (color.Ab == 0)
            {
                border = SvgStyles.Instance.GetPen(Colors.Black, 3);
            }
            else if (color.ToCMYK().K > 0.9)
            {
                border = SvgStyles.Instance.GetPen(Colors.White, 3);
            }
            else
            {
                border = SvgStyles.Instance.GetPen(Colors.Black, 3);
            }

            return border;
        }

        private Brush GetFill(Color color)
        {
            if (color.Ab > 0)
            {
                return SvgStyles.Instance.GetBrush(color);
            }

            // Zero-alpha stops use the swatch's shared transparent texture instead of a brush of
            // an invisible color.
            return ColorCell.SwatchControl.TransparentBrush;
        }

        private record struct Stop(RectangleF Bounds, SvgStop Source, Brush Fill, Pen Border);
    }
}
