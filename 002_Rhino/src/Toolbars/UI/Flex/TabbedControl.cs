/*
 * Shows a container's toolbars and panels as tabs, painting a tab strip and only the selected
 * item's content. InitialiseControls builds a content control and a TabIcon for each toolbar or
 * panel. It keeps them in index-aligned lists and adds both to Children. Painting rotates and
 * shifts the graphics so the strip lies on the side chosen at construction, then draws the content
 * background with a border that opens under the selected tab. It then undoes any rotation and
 * paints the selected content. TabIcon reads and writes selection through the parent container's
 * Selected id.
 */
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Toolbars.Flex;
using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Structures;
using Rhino.Toolbars.Models;

namespace Rhino.Toolbars.UI.Flex
{
    internal class TabbedControl : FlexControl
    {
        public ContainerViewModel Model { get; }
        public ContainerData Data => Model?.Container;
        private FlexExtensions.TabRenderSide TabSide { get; set; } = FlexExtensions.TabRenderSide.None;

        /// <summary>
        /// Content controls; entry i belongs to the tab at Tabs[i].
        /// </summary>
        public List<IFlexControl> ToolbarAndPanels { get; } = new();
        public List<TabIcon> Tabs { get; } = new();
        public TabbedControl(ContainerData data)
        {
            Model = new ContainerViewModel(data);

            // A container with zero or one child keeps TabSide at None, so no strip is drawn and
            // the content fills the whole clip.
            if (Data?.Children.Count > 1)
            {
                TabSide = Data.ResolveTabSide();
            }
        }

        /// <summary>
        /// Items that are not Toolbar or PanelItem are skipped before either list grows, so both
        /// lists stay the same length. If no tab reports itself selected, the first tab is
        /// selected, which writes its id into the container.
        /// </summary>
        public override bool InitialiseControls()
        {
            bool anySelected = false;
            foreach (var tool in Data.Children.OfType<IToolbarOrPanel>())
            {
                IFlexControl child = tool switch
                {
                    Toolbar t => new ToolbarTabControl(t),
                    PanelItem t => new PanelTabControl(t),
                    _ => null
                };

                if (child == null) continue;

                var tab = new TabIcon(tool);
                if (tab.Selected) anySelected = true;

                ToolbarAndPanels.Add(child);
                Tabs.Add(tab);
                Children.Add(child);
                Children.Add(tab);
            }

            if (!anySelected && Tabs.Count > 0)
            {
                Tabs[0].Selected = true;
            }

            return true;
        }

        private ToolbarSettings TS => ToolbarSettings.Instance;

        /// <summary>
        /// Bottom moves the strip to the last TabHeight units of the height. Left rotates -90 about
        /// the bottom-left corner so the strip runs up the left edge. Right rotates 90 and shifts
        /// so the strip runs down the right edge.
        /// </summary>
        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SaveTransform();
            var font = TS.Font(8, FontStyle.None);

            switch (TabSide)
            {
                case FlexExtensions.TabRenderSide.Top:
                    break;
                case FlexExtensions.TabRenderSide.Bottom:
                    e.Graphics.TranslateTransform(0, e.ClipRectangle.Height - TS.TabHeight);
                    break;
                case FlexExtensions.TabRenderSide.Left:
                    e.Graphics.TranslateTransform(0, e.ClipRectangle.Height);
                    e.Graphics.RotateTransform(-90);
                    break;
                case FlexExtensions.TabRenderSide.Right:
                    e.Graphics.TranslateTransform(TS.TabHeight, 0);
                    e.Graphics.RotateTransform(90);
                    e.Graphics.TranslateTransform(0, -e.ClipRectangle.Width + TS.TabHeight);
                    break;
            }

            // Stays empty when no tab is drawn as selected, which collapses the border gap to x =
            // 0.
            RectangleF selectedRect = RectangleF.Empty;
            float x = 0;
            // Lays tabs end to end from x = 0, each as wide as its measured name plus
            // TabExtraSpacing on both sides and TabHeight + 10 tall. For example, a 40-wide name
            // with a spacing of 6 gives a 52-wide tab, and the next tab starts at 52. Nothing is
            // drawn when TabSide is None or when Children no longer matches the two lists.
            for (int i = 0; i < Tabs.Count; i++)
            {
                if (TabSide == FlexExtensions.TabRenderSide.None) continue;

                //I suppose ideally we would reuse the same children, but they might not be assigned after a refresh
                if (Children.Count != Tabs.Count + ToolbarAndPanels.Count) continue;

                var toolbar = Tabs[i];
                if (toolbar == null) continue;

                var toolName = toolbar.Name;
                var sz = e.Graphics.MeasureString(font, toolName);

                var r = new RectangleF(x, 0, sz.Width + (TS.TabExtraSpacing * 2), TS.TabHeight + 10);

                var paintArgs = new PaintEventArgs(e.Graphics, r);
                toolbar.OnPaint(paintArgs);

                if (toolbar.Selected)
                {
                    selectedRect = r;
                }

                x += r.Width;
            }

            // Content starts below the strip for Top, Left and Right (in the rotated frame for the
            // last two). For Bottom, the negative offset moves from the strip back to the top of
            // the control.
            var drawOffset = TabSide switch
            {
                FlexExtensions.TabRenderSide.Top => new PointF(0, TS.TabHeight),
                FlexExtensions.TabRenderSide.Bottom => new PointF(0, -(e.ClipRectangle.Height - TS.TabHeight)),
                FlexExtensions.TabRenderSide.Left => new PointF(0, TS.TabHeight),
                FlexExtensions.TabRenderSide.Right => new PointF(0, TS.TabHeight),
                _ => new PointF(0, 0)
            };

            e.Graphics.TranslateTransform(drawOffset);

            // For Left and Right the rectangle is in the rotated frame, so its sides swap: a
            // control 300 wide and 200 tall with TabHeight 24 gives 200 by 276.
            var clipRect = TabSide switch
            {
                FlexExtensions.TabRenderSide.Top => new RectangleF(0, 0, e.ClipRectangle.Width, e.ClipRectangle.Height - drawOffset.Y),
                FlexExtensions.TabRenderSide.Bottom => new RectangleF(0, 0, e.ClipRectangle.Width, e.ClipRectangle.Height - TS.TabHeight),
                FlexExtensions.TabRenderSide.Left => new RectangleF(0, 0, e.ClipRectangle.Height, e.ClipRectangle.Width - drawOffset.Y),
                FlexExtensions.TabRenderSide.Right => new RectangleF(0, 0, e.ClipRectangle.Height, e.ClipRectangle.Width - drawOffset.Y),
                FlexExtensions.TabRenderSide.None => e.ClipRectangle,
                _ => new RectangleF(0, 0, 0, 0)
            };

            // Brings the selected tab's rectangle into the shifted frame; only its X positions
            // feed the border lines.
            selectedRect.X -= drawOffset.X;
            selectedRect.Y -= drawOffset.Y;

            var brush = TS.Background;
            e.Graphics.FillRectangle(brush, clipRect);

            // Draws the top border in two pieces, leaving a gap under the selected tab so that tab
            // joins the content area.
            if (TabSide != FlexExtensions.TabRenderSide.None)
            {
                e.Graphics.DrawLine(TS.Border, clipRect.Left, clipRect.Top, selectedRect.Left, clipRect.Top);
                e.Graphics.DrawLine(TS.Border, selectedRect.Right, clipRect.Top, clipRect.Right, clipRect.Top);
            }


            // Undoes the Left or Right rotation so content draws upright; the rectangle's sides are swapped
            // to match.
            if (TabSide == FlexExtensions.TabRenderSide.Left)
            {
                e.Graphics.TranslateTransform(0, 0);
                e.Graphics.RotateTransform(90);
                e.Graphics.TranslateTransform(0, -e.ClipRectangle.Height);
                clipRect = new RectangleF(0, 0, clipRect.Height, clipRect.Width);
            }
            else if (TabSide == FlexExtensions.TabRenderSide.Right)
            {
                e.Graphics.RotateTransform(-90);
                e.Graphics.TranslateTransform(-(e.ClipRectangle.Width - TS.TabHeight), 0);
                clipRect = new RectangleF(0, 0, clipRect.Height, clipRect.Width);
            }



            // Paints only the content whose tab is selected, pairing tab i with
            // ToolbarAndPanels[i].
            for (int i = 0; i < Tabs.Count; i++)
            {
                //I suppose ideally we would reuse the same children, but they might not be assigned after a refresh
                if (Children.Count != Tabs.Count + ToolbarAndPanels.Count) continue;

                var tabIcon = Tabs[i];
                if (tabIcon == null) continue;
                if (!tabIcon.Selected) continue;
                var child = ToolbarAndPanels[i];
                var show = child switch
                {
                    ToolbarTabControl => true,
                    PanelTabControl => true,
                    _ => false
                };

                if (!show) continue;

                var paintArgs = new PaintEventArgs(e.Graphics, clipRect);
                child.OnPaint(paintArgs);
                // Returns after the selected paintable content, so only one child is drawn.
                e.Graphics.RestoreTransform();
                return;
            }
            // Reached when no content was painted, e.g. with no tab selected; it balances the
            // SaveTransform at the top.
            e.Graphics.RestoreTransform();
        }
    }

    /// <summary>
    /// One tab in the strip, standing for a toolbar or panel item.
    /// </summary>
    internal class TabIcon : FlexControl
    {
        public IToolbarOrPanel Data { get; }

        /// <summary>
        /// Falls back to "Unknown" when the item, its name or its US English text is missing or
        /// empty.
        /// </summary>
        public string Name
        {
            get
            {
                var n = Data?.Name?.GetText(Locale.English_US);
                if (string.IsNullOrEmpty(n))
                {
                    n = "Unknown";
                }
                return n;
            }
        }

        /// <summary>
        /// True when the parent container's Selected id equals this item's id, and false when the
        /// parent is not a ContainerData. Setting false does nothing, so a tab is deselected only
        /// by selecting another.
        /// </summary>
        public bool Selected
        {
            get
            {
                var p = Data?.Parent as ContainerData;
                if (p == null) return false;

                return p.Selected == Data.Id;
            }
            set
            {
                if (!value) return;

                var p = Data?.Parent as ContainerData;
                if (p == null) return;

                p.Selected = Data.Id;
            }

        }
        /// <summary>
        /// Each tab owns its own tooltip form, holding a label.
        /// </summary>
        private Form ToolTip { get; } = new Form() { Content = new Label() };

        public TabIcon(IToolbarOrPanel data)
        {
            Data = data;
        }
        private ToolbarSettings TS => ToolbarSettings.Instance;

        /// <summary>
        /// A selected tab uses the content background and border so it merges with the content
        /// area. A hovered tab gets the hover fill and highlight border, and any other tab only the
        /// frame fill. The name is centred and trimmed with an ellipsis when it does not fit.
        /// </summary>
        public override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var scope = e.ClipRectangle;
            scope.Inset(new PaddingF(0.5f));
            var path = GraphicsPath.GetRoundRect(scope, TS.TabRadius);
            if (Selected)
            {

                e.Graphics.FillPath(TS.Background, path);
                e.Graphics.DrawPath(TS.Border, path);
            }
            else if (MouseOver)
            {
                e.Graphics.FillPath(TS.HoverBackground, path);
                e.Graphics.DrawPath(TS.HighlightBorder, path);
            }
            else
            {
                e.Graphics.FillPath(TS.FrameBackground, path);
            }


            e.Graphics.DrawText(TS.Font(8, FontStyle.None), new SolidBrush(TS.Text), e.ClipRectangle,
                Name, FormattedTextWrapMode.Character, FormattedTextAlignment.Center, FormattedTextTrimming.CharacterEllipsis);

        }

        private UIDelayDrawAction ShowToolTips { get; set; }
        /// <summary>
        /// Cancels any pending delayed tooltip and creates a new one with delay 300, but returns
        /// UINoAction.None rather than that action.
        /// </summary>
        public override IUIDrawAction OnMouseEnter(MouseEventArgs e)
        {
            MouseOver = true;

            if (ShowToolTips != null)
            {
                ShowToolTips.Cancel = true;
            }
            ShowToolTips = new UIDelayDrawAction(DrawToolTips, 300);
            return UINoAction.None;
        }
        /// <summary>
        /// Fills the label with the US English name and shows a 300 by 40 form at the centre of
        /// this tab's bounds.
        /// </summary>
        private void DrawToolTips(Control control)
        {
            if (ToolTip.Content is Label l)
            {
                l.Text = Data.Name.GetText(Locale.English_US);
                ToolTip.Width = 300;
                ToolTip.Height = 40;
                ToolTip.Location = (Point)Bounds.Center;
                ToolTip.Visible = true;
            }

            ToolTip.Show();
        }

        /// <summary>
        /// Cancels any pending tooltip action and hides the form.
        /// </summary>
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

        /// <summary>
        /// Writes this tab's id into the parent container; the next paint reads it back through
        /// Selected.
        /// </summary>
        public override IUIDrawAction OnClick(MouseEventArgs e)
        {
            Selected = true;
            return UINoAction.None;
        }

        public override bool InitialiseControls() => false;
    }
}
