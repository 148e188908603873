/*
 * Models a tree of drop targets and paints one as four edge panels, each with a rounded letter
 * key. The parent draws its zone, then rotates the graphics by 0, 90, 180 and 270 degrees around
 * the zone's centre. For each angle it draws the same left-edge panel path and key, so one path
 * serves all four edges. Each inner save of the graphics transform is matched by a restore, so the
 * caller's transform is unchanged after painting.
 */
using System;
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.Extensions;
using Rhino.Commands;

namespace Rhino.UI.Internal.TabPanels.Flex
{
    /// <summary>
    /// A drop target: its rectangle in the painting surface's coordinates and the key letter that
    /// picks it, plus any nested targets in Children.
    /// </summary>
    internal record class DropZone(RectangleF Bounds, Keys Shortcut)
    {
        public List<DropZone> Children { get; } = new List<DropZone>();

        public bool IsRoot { get; set; } = false;

        /// <summary>
        /// Backing value for Active, kept apart so the setter can also reset the subtree.
        /// </summary>
        private bool InternalActive { get; set; } = false;

        /// <summary>
        /// Setting either true or false clears Active on every descendant, so at most this node's
        /// own flag stays set after the call.
        /// </summary>
        public bool Active
        {
            get => InternalActive;
            set
            {
                InternalActive = value;
                SetChildrenAsFalse(this);
            }
        }

        /// <summary>
        /// Depth-first walk. Each child's own Active setter already clears its subtree, so the
        /// recursive call repeats work the setter has done.
        /// </summary>
        private void SetChildrenAsFalse(DropZone dropZone)
        {
            foreach (var dz in dropZone.Children)
            {
                dz.Active = false;
                SetChildrenAsFalse(dz);
            }
        }

        /// <summary>
        /// How far, in pixels, each edge panel reaches inward from the zone's border before
        /// GetOffsetSize clamps it.
        /// </summary>
        private const int PanelSize = 36;

        /// <summary>
        /// Side length of the square key drawn on each panel.
        /// </summary>
        private const int KeySize = 24;

        private const int Radii = 4;

        private IToolbarSettings TS => ToolbarSettings.Instance;

        /// <summary>
        /// The outer SaveTransform here is matched by the final RestoreTransform. Each loop pass
        /// saves twice and restores twice.
        /// </summary>
        public void Paint(PaintEventArgs e)
        {
            e.Graphics.SaveTransform();
            var border = new Pen(TS.Style.HighlightBorder, 2);

            // The root zone ignores its own size and paints a fixed 140 by 100 box centred on
            // Bounds.
            var bounds = IsRoot ? RectangleF.FromCenter(Bounds.Center,
                new Size(140, 100)) : Bounds;


            e.Graphics.DrawRectangle(
                Colors.Red, bounds);



            e.Graphics.TranslateTransform(bounds.TopLeft);

            // Four passes at 0, 90, 180 and 270 degrees. Each pass rotates the left-edge drawing
            // about the box centre onto another edge.
            for (int i = 0; i < 360; i += 90)
            {
                var width = bounds.Width;
                var height = bounds.Height;

                e.Graphics.SaveTransform();
                e.Graphics.TranslateTransform(width / 2, height / 2);
                e.Graphics.RotateTransform(i);
                e.Graphics.TranslateTransform(-width / 2, -height / 2);

                // Maps the box back through the inverse of the current translate-plus-rotate
                // transform. At 90 or 270 degrees the width and height come out swapped, for
                // example 140 by 100 becomes 100 by 140.
                var invertedBounds = Matrix.TransformRectangle(
                    e.Graphics.CurrentTransform.Inverse(), bounds);

                e.Graphics.SaveTransform();

                // When the swap turned a wide box tall, the rotated drawing sits off-centre.
                // Shifting by half the size difference re-aligns it. For 140 by 100: diff = |100 -
                // 140| / 2 = 20, so it translates by (20, -20).
                if (invertedBounds.Width < invertedBounds.Height &&
                    bounds.Width > bounds.Height)
                {
                    var diff = Math.Abs(
                        invertedBounds.Width - invertedBounds.Height) / 2;

                    e.Graphics.TranslateTransform(diff, -diff);
                }
                else if (invertedBounds.Width > invertedBounds.Height &&
                    bounds.Width < bounds.Height)
                {
                    var diff = Math.Abs(
                    invertedBounds.Width - invertedBounds.Height) / 2;

                    e.Graphics.TranslateTransform(-diff, diff);
                }

                // The panel is built in the rotated frame with its origin at the box's top-left,
                // so a single left-edge shape lands on each side in turn.
                GraphicsPath panel = DrawPath(invertedBounds,
                    PanelSize);
                e.Graphics.DrawPath(border, panel);

                // Moves to the left edge's vertical midpoint of the rotated box. It then undoes
                // the pass's rotation so the key letter is drawn upright.
                e.Graphics.TranslateTransform(-invertedBounds.Width / 2, 0);
                e.Graphics.TranslateTransform(invertedBounds.Center);
                e.Graphics.RotateTransform(-i);

                var textRect = RectangleF.FromCenter(
                invertedBounds.Center, new SizeF(KeySize, KeySize));

                var panelKey = GraphicsPath.GetRoundRect(
                    textRect, Radii);

                e.Graphics.FillPath(Colors.Red, panelKey);

                // The letter follows the rotation angle only, not this zone's Shortcut.
                e.Graphics.DrawCenteredText(textRect,
                    i switch
                    {
                        0 => Keys.A.ToString(),
                        90 => Keys.W.ToString(),
                        180 => Keys.S.ToString(),
                        270 => Keys.D.ToString(),
                        _ => Keys.None.ToString(),
                    }, TS.Style.Text, 12f);

                e.Graphics.RestoreTransform();
                e.Graphics.RestoreTransform();
            }

            e.Graphics.RestoreTransform();

        }

        /// <summary>
        /// Returns an open three-segment line, not a closed shape. It runs from the top-left corner
        /// inward by the offset, down the inner edge, and back out to the bottom-left corner. The
        /// coordinates are relative to the box's top-left.
        /// </summary>
        private static GraphicsPath DrawPath(RectangleF bounds, int panelSize)
        {
            var offSets = GetOffsetSize(bounds, panelSize);

            GraphicsPath path = new GraphicsPath();
            path.MoveTo(0, 0);
            path.LineTo(offSets, offSets);
            path.LineTo(offSets, bounds.Height - offSets);
            path.LineTo(0, bounds.Height);
            return path;
        }

        /// <summary>
        /// Caps the inset at half of the smaller side so the inner edge never crosses. For example,
        /// 36 on a 140 by 50 box: 72 &gt; 50, so the inset becomes 25.
        /// </summary>
        private static float GetOffsetSize(RectangleF bounds, int panelSize)
        {
            float offSets = panelSize;

            if (offSets * 2 > bounds.Width)
                offSets = bounds.Width / 2;

            if (offSets * 2 > bounds.Height)
                offSets = bounds.Height / 2;

            return offSets;
        }
    }
}
