/*
 * Paints a side-panel container of bands and routes mouse input to a tree of flex controls. The
 * data context supplies the container data. Changing it resizes the control, clears the control
 * tree and posts a repaint, and the next paint rebuilds one LongBand per band. Painting splits the
 * clip rectangle among the bands by their percentage share: top to bottom for horizontal data,
 * left to right for vertical data, moving the graphics origin between bands. Mouse events walk the
 * tree depth-first, hit-test each node and pass the action a node returns to the toolbar UI
 * instance's Push.
 */
using System.Collections.Generic;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Toolbars.Flex;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.UI.Flex
{
    internal class FlexiContainer : Drawable
    {
        /// <summary>
        /// Null when the data context is not a SidePanelContainerViewModel; OnPaint draws nothing
        /// in that case.
        /// </summary>
        public IOrientatedContainerData Data => Model?.BandContainer;
        private SidePanelContainerViewModel Model => DataContext as SidePanelContainerViewModel;

        /// <summary>
        /// Any container data that is not VerticalContainerData takes the horizontal layout.
        /// </summary>
        private bool IsVertical => Data is VerticalContainerData;
        private ToolbarUIInstance Instance { get; }
        /// <summary>
        /// Top-level bands, built lazily on the first paint after a data-context change and emptied
        /// whenever the context changes.
        /// </summary>
        public List<LongBand> FlexChildren { get; } = new List<LongBand>();


        /// <summary>
        /// (-1, -1) marks that no press has been recorded; OnMouseUp measures the release against
        /// this point.
        /// </summary>
        private PointF MouseClickPosition { get; set; } = new PointF(-1, -1);
        private PointF MousePosition { get; set; } = new PointF(-1, -1);

        public FlexiContainer(ToolbarUIInstance instance)
        {
            Instance = instance;
        }

        private ToolbarSettings TS => ToolbarSettings.Instance;

        /// <summary>
        /// Skips painting with no data, after disposal, while hidden, or when the clip is empty or
        /// lies wholly left of or above the origin. Saving and restoring the transform keeps the
        /// per-band translations from leaking into later painting.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (Data == null) return;
            if(e == null) return;
            if (IsDisposed) return;
            if (!Visible) return;

            if (e.ClipRectangle.IsEmpty) return;


            if (e.ClipRectangle.Right < 0) return;
            if (e.ClipRectangle.Bottom < 0) return;

            e.Graphics.SaveTransform();
                if (IsVertical)
                    DrawVertical(e);
                else
                    DrawHorizontal(e);
            e.Graphics.RestoreTransform();
        }

        /// <summary>
        /// Sizes the control along its fixed axis: a vertical container takes its data's width and
        /// a horizontal one its height. Clearing the children makes the next paint rebuild them
        /// from the new data, and the repaint is posted asynchronously rather than run inline.
        /// </summary>
        protected override void OnDataContextChanged(System.EventArgs e)
        {
            base.OnDataContextChanged(e);

            if (Model?.BandContainer is VerticalContainerData vert)
            {
                Width = vert.Width;
            }
            else if (Model?.BandContainer is HorizontalContainerData horz)
            {
                Height = horz.Height;
            }
            ClearChildrenRecursive();
            Application.Instance.AsyncInvoke(() =>
            {
                Invalidate(true);
            });
        }

        /// <summary>
        /// Empties every descendant's Children list depth-first before clearing the top level, so
        /// no nested list keeps controls built from the old data.
        /// </summary>
        private void ClearChildrenRecursive()
        {
            foreach(var child in FlexChildren)
            {
                ClearChildrenRecursive(child);
            }

            FlexChildren.Clear();
        }
       
        private static void ClearChildrenRecursive(IFlexControl parent)
        {
            foreach(var child in parent.Children)
            {
                ClearChildrenRecursive(child);
            }

            parent.Children.Clear();
        }


        /// <summary>
        /// Builds one LongBand per entry of Data.Bands in enumeration order, copying its Share as a
        /// float; every band gets the container's orientation.
        /// </summary>
        private void InitialiseControls()
        {
            if(Data == null) return;
            foreach (var band in Data.Bands)
            {
                var l = new LongBand(band.Value, IsVertical)
                {
                    Share = (float) band.Share
                };
                FlexChildren.Add(l);
            }
        }

        /// <summary>
        /// Stacks bands top to bottom: each gets the full clip width and a height of clip height
        /// times Share/100, and the origin then moves down by that height. Example: clip height 200
        /// with shares 50 and 50 gives heights 100 and 100. After the second band, 200 + 2 &gt;=
        /// 200, so the loop stops without translating again.
        /// </summary>
        private void DrawHorizontal(PaintEventArgs e)
        {
            if(FlexChildren.Count == 0) InitialiseControls();

            float overall = 0;
            foreach (var band in FlexChildren)
            {
                var share = band.Share / 100f;
                var h = e.ClipRectangle.Height * share;
                overall += h;
                
                var paintArgs = new PaintEventArgs(e.Graphics, new RectangleF(0, 0, e.ClipRectangle.Width, h));
                band.OnPaint(paintArgs);

                // Stops once the running total comes within 2 units of the clip height, so any
                // remaining band is not painted.
                if (overall + 2 >= e.ClipRectangle.Height)
                {
                    break;
                }
                
                e.Graphics.TranslateTransform(new PointF(0, h));
            }
        }
        /// <summary>
        /// Same layout along the other axis: bands run left to right, each as tall as the clip and
        /// Share/100 of its width, with the same 2-unit stop.
        /// </summary>
        private void DrawVertical(PaintEventArgs e)
        {
            if(FlexChildren.Count == 0) InitialiseControls();

            float overall = 0;
            foreach (var band in FlexChildren)
            {
                var share = band.Share / 100f;
                var w = e.ClipRectangle.Width * share;
                overall += w;
                
                var paintArgs = new PaintEventArgs(e.Graphics, new RectangleF(0, 0, w,e.ClipRectangle.Height));
                band.OnPaint(paintArgs);

                if (overall + 2 >= e.ClipRectangle.Width)
                {
                    break;
                }
                
                e.Graphics.TranslateTransform(new PointF(w, 0));
            }
        }

        /// <summary>
        /// Resets the pointer position and calls OnMouseLeave on every node in the tree; the
        /// actions those calls return are discarded.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            MousePosition = new PointF(-1, -1);
            this.PerformRecursive((c) =>
            {
                c.OnMouseLeave(e);
                return false;
            });
            Invalidate(true);
        }

        /// <summary>
        /// Node last found under the pointer by OnMouseMove, used to send it a single leave once
        /// the pointer moves off.
        /// </summary>
        private IFlexControl MouseOver { get; set; }
        /// <summary>
        /// The callback always returns false, so every node is visited. A node under the pointer
        /// gets OnMouseEnter on each move, not only the first, and becomes MouseOver; with
        /// overlapping hits, the last node visited depth-first wins. The tracked node gets
        /// OnMouseLeave once the pointer is no longer over it.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            MousePosition = new PointF(-1, -1);
            this.PerformRecursive((c) =>
            {
                if (!c.MouseIsOver(e.Location))
                {
                    if (c == MouseOver)
                    {
                        Instance.Push(this, c.OnMouseLeave(e));
                        MouseOver = null;
                    }
           
                    return false;
                }
                else
                {
                    Instance.Push(this, c.OnMouseEnter(e));
                    MouseOver = c;
                    return false;
                }
            
            });
            
            Invalidate(true);
        }

        /// <summary>
        /// Negative coordinates store the (-1, -1) marker and notify no node. Otherwise nodes under
        /// the pointer get OnMouseEnter, and the tracked MouseOver gets OnMouseLeave if the pointer
        /// is not over it; MouseOver itself is not changed here.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            if (e.Location.X < 0 || e.Location.Y < 0)
                MousePosition = new PointF(-1, -1);
            else
            {
                MousePosition = e.Location;
                this.PerformRecursive((c) =>
                {
                    if (!c.MouseIsOver(e.Location))
                    {                  
                        if (c == MouseOver)
                        {
                            Instance.Push(this, MouseOver?.OnMouseLeave(e));
                        }
                        return false;
                    }
                    else
                    {
                        Instance.Push(this, c.OnMouseEnter(e));
                        return false;
                    }
                });
                Invalidate(true);
            }
        }
        
        /// <summary>
        /// Records the press position for OnMouseUp's click test; a press at negative coordinates
        /// is ignored and not marked handled.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Location.X < 0 || e.Location.Y < 0) return;
                e.Handled = true;
            MouseClickPosition = e.Location;
            Invalidate(true);
        }
        /// <summary>
        /// Treats the release as a click only if it lies within 1.2 units of the recorded press:
        /// press (10, 10) and release (10.5, 11) are about 1.12 apart, so they count. Every node
        /// under the pointer, parents and children alike, receives OnClick, and its action is
        /// pushed.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Location.X < 0 || e.Location.Y < 0) return;
            e.Handled = true;

            if (e.Location.Distance(MouseClickPosition) > 1.2f) return;

            this.PerformRecursive((c) =>
            {
                if(!c.MouseIsOver(e.Location)) return false;

                Instance.Push(this, c.OnClick(e));
                return false;
            });
        }

        /// <summary>
        /// Walks each top-level band through PerformRecursiveUntil but ignores the result, so a
        /// true from the callback ends only the rest of that band's subtree and the next band is
        /// still visited.
        /// </summary>
        private void PerformRecursive(System.Func<IFlexControl, bool> func)
        {
            foreach (var control in FlexChildren)
            {
                PerformRecursiveUntil(control, func);
            }
        }
        /// <summary>
        /// Pre-order walk of a node and all its descendants; the callback's return value is
        /// ignored.
        /// </summary>
        private static void PerformRecursive(IFlexControl control, System.Func<IFlexControl, bool> func)
        {
            func.Invoke(control);
            foreach (var child in control.Children)
            {
                PerformRecursive(child, func);
            }
        }
        /// <summary>
        /// Stops the whole walk, across all top-level bands, at the first node for which the
        /// callback returns true, and reports whether that happened.
        /// </summary>
        private bool PerformRecursiveUntil(System.Func<IFlexControl, bool> func)
        {
            foreach (var control in FlexChildren)
            {
                if (PerformRecursiveUntil(control, func)) return true;
            }

            return false;
        }
        /// <summary>
        /// Pre-order: the node is tested before its children, and a true from any descendant
        /// returns at once.
        /// </summary>
        private static bool PerformRecursiveUntil(IFlexControl control, System.Func<IFlexControl, bool> func)
        {
            if (func.Invoke(control)) return true;
            foreach (var child in control.Children)
            {
                if (PerformRecursiveUntil(child, func))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
