/*
 * Lays out and paints a tree of FlexControl elements hosted in a FlexiContainer. Draw optionally
 * runs Layout, which may rebuild the tree and run LayoutPasses, then refreshes the cursor through
 * StatePasses, and finally paints the tree with DrawAsTree, snapping each child's origin to the
 * device pixel grid. LayoutPasses runs a fixed sequence of sizing, wrapping, positioning and
 * visibility passes twice, with a conditional-element step and a full reset in between. Every pass
 * mutates shared per-control state (Sizing, Location, Visible, WrapIndicies), so each pass depends
 * on what the earlier passes left behind. The traversal helpers visit either each parent before
 * its children or each parent after its children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanels.IO;

namespace Rhino.UI.Internal.TabPanels.Flex
{
    internal static class FlexLayoutHandler
    {
        /// <summary>
        /// One wrapped line of children, as produced by GetRows from a parent's WrapIndicies.
        /// </summary>
        private record struct Row(List<FlexControl> Controls);

        /// <summary>
        /// When true, DrawItem paints labelled placeholder boxes instead of calling each control's
        /// own Draw, and draws nothing at all for the four container types it checks.
        /// </summary>
        public static bool DEBUG_LAYOUT { get; set; }

        private static bool IsBottomToTop(this FlexControl parent) => parent.LayoutDirection.HasFlag(FLayoutDirection.BottomToTop);
        private static bool IsRightToLeft(this FlexControl parent) => parent.LayoutDirection.HasFlag(FLayoutDirection.RightToLeft);

        /// <summary>
        /// Chooses one horizontal and one vertical offset according to the parent's direction
        /// flags. Right-to-left and bottom-to-top subtract their argument, while the other
        /// directions add theirs. For example, with RightToLeft set and rightToLeft = 190, X
        /// becomes -190 and leftToRight is ignored.
        /// </summary>
        private static PointF GetTranslation(FlexControl parent, float leftToRight = 0, float rightToLeft = 0, float topToBottom = 0, float bottomToTop = 0)
        {
            PointF translation = new PointF(0, 0);
            
            if (IsRightToLeft(parent))
                translation.X -= rightToLeft;
            else
                translation.X += leftToRight;
            
            if (IsBottomToTop(parent))
                translation.Y -= bottomToTop;
            else
                translation.Y += topToBottom;
            
            return translation;
        }

        /// <summary>
        /// Applies the chosen offset to the graphics transform and returns it, so that DrawAsTree
        /// can add it to its running absolute position. A zero offset skips the transform call.
        /// </summary>
        private static PointF PerformTranslation(FlexControl parent, PaintEventArgs args, float leftToRight = 0, float rightToLeft = 0, float topToBottom = 0, float bottomToTop = 0)
        {
            PointF translation = GetTranslation(parent, leftToRight, rightToLeft, topToBottom, bottomToTop);
            
            if (translation.IsZero)
                return translation;

            args.Graphics.TranslateTransform(translation);
            return translation;
        }

        /// <summary>
        /// Rounds a logical point to whole device pixels by scaling up, rounding half away from
        /// zero and scaling back. For example, with pixel size 1.5, X = 10.5 becomes 15.75, which
        /// rounds to 16 and gives 10.667. A non-positive size returns the point unchanged, which
        /// avoids a division by zero.
        /// </summary>
        internal static PointF SnapToPixelGrid (PointF logicalPoint, float logicalPixelSize)
        {
            if (logicalPixelSize <= 0)
                return logicalPoint;

            return new PointF(
                (float)Math.Round(logicalPoint.X * logicalPixelSize, MidpointRounding.AwayFromZero) / logicalPixelSize,
                (float)Math.Round(logicalPoint.Y * logicalPixelSize, MidpointRounding.AwayFromZero) / logicalPixelSize
                );
        }

        /// <summary>
        /// Debug rendering, drawn at the origin because the caller has already translated to the
        /// control: a translucent fill, an outline coloured by type, and a centred label 16 units
        /// tall. The switch arms are tested in order, so the first type that matches decides the
        /// colour.
        /// </summary>
        private static void DrawPlaceholder (FlexControl control, PaintEventArgs args)
        {
            float left = 0;
            float top = 0;
            RectangleF rect = new RectangleF(left, top, control.Sizing.WidthValue, control.Sizing.HeightValue);

            Color bgColor = Colors.White;
            // An alpha of 100 out of 255 keeps the layers underneath visible.
            bgColor.Ab = 100;

            Color outlineColor = control switch
            {
                BandCell => Colors.Orange,
                LongBand => Colors.Blue,
                GenericContainer => Colors.Red,
                TabRow => Colors.Magenta,
                TabIcon => Colors.Green,
                TabbedControl => Colors.Cyan,
                _ => Colors.Black
            };

            // The label is the GenericContainer ID. It falls back to the runtime type name when
            // the control isn't a GenericContainer or its ID is null.
            string name = (control as GenericContainer)?.ID ?? control.GetType().Name;
            
            args.Graphics.FillRectangle(bgColor, rect);
            args.Graphics.DrawRectangle(outlineColor, rect);
            var textRect = RectangleF.FromCenter(rect.Center, new SizeF(rect.Width, 16));
            args.Graphics.DrawText(Eto.Drawing.Fonts.Sans(8), outlineColor.GetBrush(), textRect, name,
                FormattedTextWrapMode.Character,
                FormattedTextAlignment.Center,
                FormattedTextTrimming.CharacterEllipsis);
        }

        /// <summary>
        /// Returns false to tell DrawAsTree to skip the whole subtree: for null, hidden or
        /// zero-sized controls. The paint rectangle comes from Sizing at the origin, because the
        /// caller has already translated to the control's position.
        /// </summary>
        private static bool DrawItem(FlexControl control, PaintEventArgs args)
        {
            if (control == null)
                return false;

            if (!control.Visible)
                return false;
            if (control.Bounds.Width <= 0)
                return false;
            if (control.Bounds.Height <= 0)
                return false;
          
            RectangleF rect = new RectangleF(0, 0, control.Sizing.WidthValue, control.Sizing.HeightValue);
            PaintEventArgs innerArgs = new PaintEventArgs(args.Graphics, rect);

            // In debug mode, these container types return true without painting anything, so only
            // their descendants appear as placeholders.
            if (DEBUG_LAYOUT)
            {
                if (control is BandContainer)
                    return true;
                if (control is LongBand)
                    return true;
                if (control is TabbedControl)
                    return true;
                if (control is BandCell)
                    return true;


                DrawPlaceholder(control, innerArgs);
            }
            else
            {
                // The saved state is restored after Draw, so any transform the control applies
                // doesn't shift its siblings or its children.
                using (args.Graphics.SaveTransformState())
                {
                    control.Draw(innerArgs);
                }
            }

            // Clears any clip the control set, so later siblings can paint outside its rectangle.
            args.Graphics.ResetClip();
            return true;
        }

        /// <summary>
        /// Lower ZIndex values paint first, and later ones paint over them. An already
        /// non-decreasing list is returned as it is, so no sort is done. Otherwise OrderBy is a
        /// stable sort, so equal ZIndex values keep list order. For example, ZIndex [0,2,1] paints
        /// as [0,1,2].
        /// </summary>
        private static IEnumerable<FlexControl> InZOrder(List<FlexControl> children)
        {
            for (int ix = 1; ix < children.Count; ix++)
            {
                if (children[ix].ZIndex < children[ix - 1].ZIndex)
                    return children.OrderBy(c => c.ZIndex);
            }

            return children;
        }

        /// <summary>
        /// Recursively paints a control and then its children. absolute is the logical position of
        /// the current origin, and it is what gets snapped, so rounding doesn't build up through
        /// nested levels.
        /// </summary>
        private static void DrawAsTree(FlexiContainer host, FlexControl parent, PaintEventArgs args, PointF absolute, float logicalPixelSize)
        {
            if (host == null)
                return;
            if (!DrawItem(parent, args))
                return;
            if (parent.Children.Count <= 0)
                return;

            using (args.Graphics.SaveTransformState())
            {
                // Moves the origin inside the parent's padding, using the direction-dependent
                // corner, and records the move in absolute.
                absolute += PerformTranslation(parent, args, 
                    parent.Padding.Left,
                    parent.Sizing.WidthValue - parent.Padding.Right,
                    parent.Padding.Top,
                    parent.Sizing.HeightValue - parent.Padding.Bottom
                    );

                // used is how far the transform has already been moved inside this loop by earlier
                // children.
                PointF used = PointF.Empty;
                
                foreach (var child in InZOrder(parent.Children))
                {
                    PointF target = SnapToPixelGrid(absolute + (PointF) child.Location, logicalPixelSize);
                    // The transform already sits at absolute plus used, so only the remainder is
                    // applied. Example: absolute (5,5), first child at (10,0) gives target (15,5),
                    // delta (10,0), used (10,0). A second child at (30,0) gives target (35,5) and
                    // delta 35-5-10 = 20.
                    PointF delta = target - absolute - used;

                    if (!delta.IsZero)
                        args.Graphics.TranslateTransform(delta);
                    
                    // Any transform the child's own subtree applies is undone by that call's
                    // SaveTransformState, so used stays accurate.
                    DrawAsTree(host, child, args, target, logicalPixelSize);
                    
                    used = target - absolute;
                }
            }
        }

        /// <summary>
        /// Entry point for painting. It skips disposed or hidden containers, containers with no
        /// child data, and empty clip rectangles, and runs layout before drawing.
        /// </summary>
        public static void Draw(FlexiContainer container, PaintEventArgs args, bool recalcLayout)
        {
            if (container == null) 
                return;
            if (container.IsDisposed) 
                return;
            if (!container.Visible) 
                return;
            if (container?.Child?.Data == null) 
                return;
            if (args.ClipRectangle.IsEmpty) 
                return;

            Layout(container, recalcLayout);

            args.Graphics.ImageInterpolation = ImageInterpolation.High;
            args.Graphics.AntiAlias = true;

            // Without a parent window, one device pixel per logical unit is assumed.
            float logicalPixelSize = container.ParentWindow?.LogicalPixelSize ?? 1f;

            using (args.Graphics.SaveTransformState())
            {
                DrawAsTree(container, container.Child, args, PointF.Empty, logicalPixelSize);
            }
        }

        /// <summary>
        /// When recalcLayout is true, the child is reset and the whole layout is rebuilt.
        /// StatePasses runs either way, so the cursor still follows the mouse when layout is
        /// reused.
        /// </summary>
        public static void Layout(FlexiContainer container, bool recalcLayout)
        {
            if (container?.Child?.Data == null) 
                return;

            if (recalcLayout)
            {
                container.ResetChild();
                LayoutPasses(container, container.Child);
            }

            StatePasses(container);
        }

        /// <summary>
        /// Rebuilds the child tree and sizes and positions it. The whole pass sequence runs twice:
        /// the first run gives conditional elements real sizes to evaluate against, and everything
        /// is then reset and computed again with the result.
        /// </summary>
        public static void LayoutPasses(FlexiContainer container, FlexControl parent)
        {
            if (parent == null)
                return;

            // Children are cleared and then recreated through InitChildren, so no child instances
            // from an earlier layout are reused.
            DestroyChildren(parent);

            if (parent.Children.Count == 0)
            {
                InitChildren(parent);
                StatePasses(container);
            }

            // Under a container, the root is pinned to the container's layout size. Standalone, it
            // keeps its own sizing.
            FSize oldSizing = container != null ? FSize.Fixed(container.LayoutSize.Width, container.LayoutSize.Height) : parent.Sizing;

            // Resizing Widths passes
            for (int ix = 0; ix < 2; ix++)
            {
                if (container != null)
                {
                    // Restores the root size that the previous iteration's passes changed.
                    parent.Sizing = oldSizing;
                }

                // The order matters. Maximums are capped first. Fitting widths run bottom-up
                // before growing widths runs top-down. Wrapping needs final widths, heights need
                // the rows that wrapping creates, locations need sizes, and visibility needs
                // locations.
                MaximumSizesPass(parent);
                FitSizingWidthsPass(parent);
                GrowSizingWidthsPass(parent);
                WrapWidthElementsPass(parent);
                WrapTextPass(parent);
                FitSizingHeightsPass(parent);
                GrowSizingHeightsPass(parent);
                ControlLocationPass(parent);
                VisibilityPass(parent);

                // Only after the first run: conditional elements are evaluated against the
                // provisional layout, then each control's size, location, visibility and wrap
                // points are cleared, so the second run starts fresh.
                if (ix <= 0)
                {
                    CalculateDownwards(parent, ConditionalElementsPass);
                    CalculateDownwards(parent, fc =>
                    {
                        fc.ResetSize();
                        fc.Location = Point.Empty;
                        fc.Visible = true;
                        fc.WrapIndicies.Clear();
                    });
                    parent.Sizing = oldSizing;
                }
            }

            // Post Layout
            if (container != null)
            {
                parent.Sizing = oldSizing;
            }

            // The post-layout hook runs once, parent before children, after both runs.
            CalculateDownwards(parent, fc => { fc.EvaluatePostLayoutPass(); });
        }

        private static void VisibilityPass(FlexControl parent)
        {
            CalculateDownwards(parent, SetVisibility);
        }

        /// <summary>
        /// Runs parent before children, so a hidden parent hides its whole subtree. A control stays
        /// visible only if its parent is visible with a positive size and the control's centre lies
        /// within the parent's bounds moved to (0,0). For example, a parent 100x50 and a child at
        /// (90,0) sized 30x20 has centre (105,10), so the child is hidden. The root, which has no
        /// parent, is left as it is.
        /// </summary>
        private static void SetVisibility(FlexControl control)
        {
            if (control.Parent == null)
                return;
            
            if (control.Parent.Visible)
            {
                // A control that is already hidden returns here, which leaves it hidden.
                if (!control.Visible)
                    return;
                if (control.Parent.Bounds.Width <= 0)
                    return;
                if (control.Parent.Bounds.Height <= 0)
                    return;

                Rectangle effectiveBounds = control.Parent.Bounds;
                effectiveBounds.Location = new Point(0, 0);
                

                if (effectiveBounds.Contains(control.Bounds.Center))
                {
                    return;
                }
            }

            control.Visible = false;
        }

        private static void ConditionalElementsPass(FlexControl control)
        {
            control.EvaluateConditionalElements();
        }

        /// <summary>
        /// Reached from GrowAndShrinkSizing only when every child is percent-sized. The width left
        /// after padding and the gaps between children is divided by percentage. Zero-percent
        /// children are collapsed to width 0, minimum 0 and maximum 0.
        /// </summary>
        private static void ResolvePercentageWidths(FlexControl parent)
        {
            if (parent.Children.Count <= 0)
                return;

            List<FlexControl> percentageChildren = new ();
            int takenWidth = 0;
            foreach (var child in parent.Children)
            {
                if (child.Sizing.Width.IsPercent)
                    percentageChildren.Add(child);
                else
                    takenWidth += child.Sizing.WidthValue;
            }

            if (percentageChildren.Count <= 0)
                return;

            int fullWidth = parent.Sizing.WidthValue;
            fullWidth -= parent.Padding.Horizontal;
            fullWidth -= parent.Children.Count > 1? parent.Spacing.Width * (parent.Children.Count - 1) : 0;

            float availableWidth = fullWidth;

            int totalPercentage = 0;
            for (int ix = 0; ix < percentageChildren.Count; ix++)
            {
                FlexControl child = percentageChildren[ix];

                float percent = child.Sizing.Width.Percent;
                totalPercentage += child.Sizing.Width.Percent;

                if (percent <= 0)
                {
                    child.SetMinWidthTo(0);
                    child.SetWidthTo(0);
                    child.SetMaxWidthTo(0);
                    continue;
                }

                // When the running total reaches exactly 100, that child takes whatever is left
                // instead of its own share, absorbing any fractional remainder. For example, a
                // width of 200 with 25/25/50 gives 50, 50, then the remaining 100. A width of 200
                // with 30/30 gives 60 each, and the other 80 stays unused.
                float newWidth = totalPercentage < 100 || totalPercentage > 100 ?
                    fullWidth * percent / 100 :
                    availableWidth;
                
                child.SetWidthTo((int) newWidth);
                availableWidth -= newWidth;
            }
        }

        /// <summary>
        /// Same scheme as the width version, applied to heights. fullHeight starts from the
        /// parent's height minus the heights of any non-percent children, then the vertical padding
        /// and the gaps are removed.
        /// </summary>
        private static void ResolvePercentageHeights(FlexControl parent)
        {
            if (parent.Children.Count <= 0)
                return;

            List<FlexControl> percentageChildren = new ();
            int takenHeight = 0;
            foreach (var child in parent.Children)
            {
                if (child.Sizing.Height.IsPercent)
                    percentageChildren.Add(child);
                else
                    takenHeight += child.Sizing.HeightValue;
            }

            if (percentageChildren.Count <= 0)
                return;

            int fullHeight = parent.Sizing.HeightValue - takenHeight;
            fullHeight -= parent.Padding.Vertical;
            fullHeight -= parent.Children.Count > 1 ? parent.Spacing.Height * (parent.Children.Count - 1) : 0;

            float availableHeight = fullHeight;

            int totalPercentage = 0;
            for (int ix = 0; ix < percentageChildren.Count; ix++)
            {
                FlexControl child = percentageChildren[ix];

                float percent = child.Sizing.Height.Percent;
                totalPercentage += child.Sizing.Height.Percent;

                if (percent <= 0)
                {
                    child.SetMinHeightTo(0);
                    child.SetHeightTo(0);
                    child.SetMaxHeightTo(0);
                    continue;
                }

                // Exactly 100 percent in total gives the last child the remaining height. Any
                // other total gives each child its plain share of fullHeight.
                float newHeight = totalPercentage < 100 || totalPercentage > 100 ?
                    fullHeight * percent / 100 :
                    availableHeight;
                
                child.SetHeightTo((int) newHeight);
                availableHeight -= newHeight;
            }
        }

        /// <summary>
        /// Needs both an Instance (which holds UI state) and a root child. It refreshes the screen
        /// and then updates the cursor from the current mouse position.
        /// </summary>
        public static void StatePasses(FlexiContainer container)
        {
            if (container?.Instance == null )
                return;

            FlexControl root = container.Child;
            if (root == null)
                return;

            container.UpdateScreen();
            
            PushInteractivityStatePass(container, root, container.Instance.UIState);
        }
        
        private static void DestroyChildren(FlexControl parent)
        {
            parent.Children.Clear();
        }

        /// <summary>
        /// Each parent creates its children first, then each new child is asked to create its own,
        /// down the whole tree.
        /// </summary>
        private static void InitChildren(FlexControl parent)
        {
            if (parent == null)
                return;
            
            parent.InitChildren();
            
            foreach (var child in parent.Children)
            {
                InitChildren(child);
            }
        }

        /// <summary>
        /// Searches with children before their parent and stops at the first true, so the deepest
        /// matching control wins over its ancestors.
        /// </summary>
        public static bool CalculateUpwardsConditional(FlexControl parent, Func<FlexControl, bool> func)
        {
            if (parent == null)
                return false;
            if (CalculateUpwardsRecursiveConditional(parent, func))
                return true;
            return func(parent);
        }

        private static bool CalculateUpwardsRecursiveConditional(FlexControl parent, Func<FlexControl, bool> func)
        {
            if (parent == null)
                return false;
            foreach (var child in parent.Children)
            {
                if (CalculateUpwardsRecursiveConditional(child, func))
                    return true;
                if(func(child))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Runs func on every descendant before its parent, so a parent sees its children's final
        /// values.
        /// </summary>
        private static void CalculateUpwards(FlexControl parent, Action<FlexControl> func)
        {
            if (parent == null)
                return;
            CalculateUpwardsRecursive(parent, func);
            func(parent);
        }

        private static void CalculateUpwardsRecursive(FlexControl parent, Action<FlexControl> func)
        {
            if (parent == null)
                return;
            foreach (var child in parent.Children)
            {
                CalculateUpwardsRecursive(child, func);
                func(child);
            }
        }

        /// <summary>
        /// Runs func on each parent before its children. There is no null check, so parent must not
        /// be null.
        /// </summary>
        public static void CalculateDownwards(FlexControl parent, Action<FlexControl> func)
        {
            func(parent);
            
            foreach (var child in parent.Children)
            {
                CalculateDownwards(child, func);
            }
        }

        /// <summary>
        /// Visits in the same order as CalculateUpwardsConditional, children before their parent,
        /// stopping at the first true.
        /// </summary>
        public static bool CalculateDownwardsConditional(FlexControl parent, Func<FlexControl, bool> func)
        {
            if (parent == null)
                return false;
            if (CalculateDownwardsRecursiveCondional(parent, func))
                return true;
            return func(parent);
        }

        private static bool CalculateDownwardsRecursiveCondional(FlexControl parent, Func<FlexControl, bool> func)
        {
            if (parent == null)
                return false;
            foreach (var child in parent.Children)
            {
                if (CalculateDownwardsRecursiveCondional(child, func))
                    return true;
                if(func(child))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// For fit- or grow-height elements, this adds up the tallest MinHeight in each row and
        /// raises the element's MinHeight to that total. Example: rows whose largest minimums are
        /// 20 and 30, with a current MinHeight of 10, give 50-10 = 40, so MinHeight grows by 40. It
        /// also grows the height by one vertical spacing per row.
        /// </summary>
        private static void FitSizingHeights(FlexControl element)
        {
            //If the element has children, and its height is set to fit or grow
            //then distribute the heights to contain them, if they are set to grow.
            if (element.Children.Count <= 0)
                return;
            if(!element.Sizing.Height.IsFitOrGrow)
                return;

            var rows = GetRows(element);
            int minHeight = 0;
            foreach (var row in rows)
            {
                if (row.Controls.Count > 0)
                {
                    var newHeight = row.Controls.Max(c => c.Sizing.MinHeight);
                    minHeight += newHeight;
                }

                element.GrowHeightBy(element.Spacing.Height);
            }
            minHeight -= element.Sizing.MinHeight;
            
            if (minHeight <= 0)
                return;
            
            element.GrowMinHeightBy(minHeight);
        }

        /// <summary>
        /// This runs bottom-up. A fitting element adds its padding and the spacing between its own
        /// children. A fitting parent accumulates each child's width.
        /// </summary>
        private static void FitSizingWidth(FlexControl element)
        {
            // The root is skipped. Because this runs bottom-up, an element's width is already
            // final when a fitting parent adds it. Example: a fitting element with padding 4+4 and
            // three children at spacing 5 grows by 8 and then by 10.
            FlexControl parent = element.Parent;
            if (parent == null)
                return;
            bool bFit = element.Sizing.Width.IsFitOrGrow;
            bool pFit = parent.Sizing.Width.IsFitOrGrow;
            if (!bFit && !pFit)
                return;
            if (bFit)
            {
                Padding padding = element.Padding;
                element.GrowWidthBy(padding.Left + padding.Right);
            }

            if (bFit)
            {
                int spacing = Math.Max(0, element.Children.Count - 1) * element.Spacing.Width;
                element.GrowWidthBy(spacing);
            }

            if (pFit)
            {
                parent.GrowWidthBy(element.Sizing.WidthValue);
            }
        }

        /// <summary>
        /// The root is the captured parent, so every descendant's maximum width and height are
        /// capped at the root's size. For example, with a root 300 wide, MaxWidth 500 becomes 300
        /// and MaxWidth 120 stays 120. The root itself is skipped by the null-parent check.
        /// </summary>
        private static void MaximumSizesPass(FlexControl parent)
        {
            CalculateDownwards(parent, fc => { MaximumSizes(fc, parent.Sizing.WidthValue, parent.Sizing.HeightValue); });
        }

        private static void MaximumSizes(FlexControl item, int maxWidth, int maxHeight)
        {
            if (item.Parent == null)
                return;

            int width = maxWidth > item.Sizing.MaxWidth ? item.Sizing.MaxWidth : maxWidth;
            int height = maxHeight > item.Sizing.MaxHeight ? item.Sizing.MaxHeight : maxHeight;
            
            item.SetMaxWidthTo(width);
            item.SetMaxHeightTo(height);
        }

        private static void FitSizingWidthsPass(FlexControl parent)
        {
            CalculateUpwards(parent, FitSizingWidth);
        }

        private static void GrowSizingWidthsPass(FlexControl parent)
        {
            CalculateDownwards(parent, fc => { GrowAndShrinkSizing(fc, false); });
        }

        private static void WrapTextPass(FlexControl parent)
        {
            CalculateDownwards(parent, c =>
            {
            });
        }

        private static void WrapWidthElementsPass(FlexControl parent)
        {
            CalculateUpwards(parent, WrapElementsByWidth);
        }

        private static void FitSizingHeightsPass(FlexControl parent)
        {
            CalculateUpwards(parent, FitSizingHeights);
        }

        private static void GrowSizingHeightsPass(FlexControl parent)
        {
            CalculateDownwards(parent, fc => { GrowAndShrinkSizing(fc, true); });
        }

        /// <summary>
        /// The mouse position is converted into container coordinates. If no control claims the
        /// cursor, the default cursor is restored, but only when a different one is showing, so
        /// Cursor isn't reassigned needlessly.
        /// </summary>
        private static void PushInteractivityStatePass(FlexiContainer container, FlexControl parent, UIState state)
        {
            PointF localPoint = state.CurrentMouseLocation.ToLocal(container);
            
            if (CalculateUpwardsConditional(parent, fc => SetCursor(container, fc, localPoint)))
                return;

            if (container.Cursor == Cursors.Default)
                return;

            container.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Claims the cursor only for an interactive control with non-empty bounds that offers a
        /// cursor (the Some&lt;Cursor&gt; case) and contains the point. Returning true stops the
        /// search.
        /// </summary>
        private static bool SetCursor(FlexiContainer container, FlexControl control, PointF localPoint)
        {
            if (control.Bounds.IsEmpty)
                return false;
            
            if (control is not InteractiveFlexControl interactive)
                return false;

            if (interactive.GetCursor() is not Some<Cursor> some)
                return false;

            if (!control.IsInside(localPoint))
                return false;

            if (container.Cursor != some.Value)
                container.Cursor = some.Value;
            
            return true;
        }

        private static void ControlLocationPass(FlexControl parent)
        {
            CalculateDownwards(parent, SetLocation);
        }

        /// <summary>
        /// WrapIndicies hold the index at which each new row starts. Each range runs from the
        /// previous start to one before the next start, and the last range runs to the final child.
        /// With no wrap points, the single row holds the children list itself.
        /// </summary>
        private static List<Row> GetRows(FlexControl parent)
        {
            List<Row> rowsList = new List<Row>();
            if (parent.WrapIndicies.Count < 1)
            {
                if (parent.Children.Count > 0)
                    rowsList.Add(new Row(parent.Children));
                return rowsList;
            }

            var rowStartsAndEnds = new List<Range<int>>(parent.WrapIndicies.Count);
            int currentRowStart = 0;
            foreach (var rowStart in parent.WrapIndicies)
            {
                rowStartsAndEnds.Add(new Range<int>(currentRowStart, rowStart - 1));
                currentRowStart = rowStart;
            }
            rowStartsAndEnds.Add(new Range<int>(currentRowStart, parent.Children.Count - 1));

            foreach(var range in rowStartsAndEnds)
            {
                int length = range.Length();
                // A negative length ends row building, and any remaining ranges are dropped.
                if (length < 0)
                    break;
                
                var rowList = parent.Children.GetRange(range.Start, length);
                if (rowList.Count > 0)
                    rowsList.Add(new Row(rowList));
            }

            return rowsList;
        }

        /// <summary>
        /// hLocation is the y coordinate of the current row and vLocation the x coordinate within
        /// it. Example, left-to-right: padding 4, spacing 5 and widths 20 and 30 place the children
        /// at x 4 and 29. Right-to-left with a width of 100 and padding 4 starts at 96, giving 76,
        /// then 76-5-30 = 41.
        /// </summary>
        private static void SetLocation(FlexControl parent)
        {
            if (parent.Children.Count == 0)
                return;

            int hSpacing = parent.Spacing.Width;
            int vSpacing = parent.Spacing.Height;

            bool rightToLeft = parent.LayoutDirection.HasFlag(FLayoutDirection.RightToLeft);
            bool bottomToTop = parent.LayoutDirection.HasFlag(FLayoutDirection.BottomToTop);

            int hLocation = bottomToTop ? parent.Sizing.HeightValue - parent.Padding.Bottom : parent.Padding.Top;
            var rows = GetRows(parent);
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                var row = rows[rowIndex];
                if (row.Controls.Count > 0)
                {
                    int vLocation = rightToLeft ? parent.Sizing.WidthValue - parent.Padding.Right : parent.Padding.Left;
                    // Rows after the first are separated by the vertical spacing, moving up when
                    // the layout runs bottom-to-top.
                    if (rowIndex > 0)
                        hLocation += bottomToTop ? -vSpacing : vSpacing;

                    // The next row starts after the tallest child in this row.
                    int rowHeight = row.Controls.Max(c => c.Sizing.HeightValue);

                    for (int ix = 0; ix < row.Controls.Count; ix++)
                    {
                        FlexControl child = row.Controls[ix];
                        if (ix > 0)
                            vLocation += rightToLeft ? -hSpacing : hSpacing;

                        if (rightToLeft)
                            vLocation -= child.Sizing.WidthValue;
                        // When bottom-to-top, the child is raised by its own height so that its
                        // bottom edge sits on the current line.
                        int vOffset = bottomToTop ? child.Sizing.HeightValue : 0;

                        child.Location = new Point(vLocation, hLocation - vOffset);

                        if (!rightToLeft)
                            vLocation += child.Sizing.WidthValue;
                    }

                    if (!bottomToTop)
                        hLocation += rowHeight;
                    else
                        hLocation -= rowHeight;
                }
            }
        }

        /// <summary>
        /// Runs bottom-up after widths are final, and only for wrapping parents with at least two
        /// children. Each child counts its width plus one spacing. Example: a width of 100, spacing
        /// 5 and widths 40, 40, 40 accumulate 45, then 90, and 135 exceeds 100, so index 2 starts a
        /// new row.
        /// </summary>
        private static void WrapElementsByWidth(FlexControl parent)
        {
            if (parent.Wrapping == WrapStyle.None) return;
            if (parent.Children.Count < 2) return;

            int accumulatedLength = 0;
            for (int i = 0; i < parent.Children.Count; i++)
            {
                var length = parent.Children[i].Sizing.WidthValue + parent.Spacing.Width;
                if (accumulatedLength + length <= parent.Sizing.WidthValue)
                {
                    accumulatedLength += length;
                    continue;
                }

                accumulatedLength = length;
                // Indices are only appended here. They are cleared by the reset step in
                // LayoutPasses.
                parent.WrapIndicies.Add(i);
            }
        }

        /// <summary>
        /// Distributes the parent's leftover length along one axis (height when isHeight is true)
        /// among grow-sized children. An all-percent set of children is handed to the percentage
        /// resolvers instead.
        /// </summary>
        private static void GrowAndShrinkSizing(FlexControl parent, bool isHeight = true)
        {
            if (parent.Children.Count < 1)
                return;
            if (parent.Children.All(c => c.Sizing.GetDimension(isHeight).IsPercent))
            {
                if (isHeight)
                    ResolvePercentageHeights(parent);
                else
                    ResolvePercentageWidths(parent);
                return;
            }

            // Leftover = parent size minus padding, minus each child's size, minus the gaps
            // between children. Positive means space to fill and negative means overflow.
            float availableLength = (int) parent.Sizing.GetDimension(isHeight);
            availableLength -= parent.Padding.GetDimension(isHeight);
            foreach (var child in parent.Children)
                availableLength -= child.Sizing.GetDimension(isHeight).Size;
            availableLength -= (parent.Children.Count - 1) * parent.Spacing.GetDimension(isHeight);

            if (availableLength == 0)
                return;

            var growables = parent.Children.Where(c => c.Sizing.GetDimension(isHeight).IsGrow).ToList();
            var shrinkables = parent.Children.Where(c => c.Sizing.GetDimension(isHeight).IsGrow).ToList();

            if (growables.Count <= 0)
                return;
            if (shrinkables.Count <= 0)
                return;

            //first, handling the growing
            while ((int) availableLength > 0)
            {
                int smallestSize1 = (int) growables[0].Sizing.GetDimension(isHeight);
                int secondSmallestSize1 = int.MaxValue;

                float sizeDelta = availableLength;
                foreach (var child in growables)
                {
                    if ((int) child.Sizing.GetDimension(isHeight) < smallestSize1)
                    {
                        secondSmallestSize1 = smallestSize1;
                        smallestSize1 = (int) child.Sizing.GetDimension(isHeight);
                    }

                    if ((int) child.Sizing.GetDimension(isHeight) > smallestSize1)
                    {
                        secondSmallestSize1 = Math.Min(secondSmallestSize1, (int) child.Sizing.GetDimension(isHeight));

                        sizeDelta = secondSmallestSize1 - smallestSize1;
                    }
                }

                // The share is truncated, so a leftover smaller than the number of growables (for
                // example 1 across 2) gives 0 and stops, leaving those pixels unused.
                sizeDelta = (int) Math.Min(sizeDelta, availableLength / growables.Count);
                if (sizeDelta == 0)
                    break;

                foreach (var child in growables)
                {
                    var childDim = child.Sizing.GetDimension(isHeight);
                    if (childDim.Size != smallestSize1)
                        continue;

                    if (isHeight)
                        child.GrowHeightBy((int) sizeDelta);
                    else
                        child.GrowWidthBy((int) sizeDelta);
                    
                    availableLength -= sizeDelta;
                }
            }

            // Mirror of growing: the largest children shrink toward the next largest size, each by
            // at most an equal share of the overflow. Example: overflow -20 with sizes 50 and 30
            // gives max(-20, -10) = -10, so 50 becomes 40 and the overflow becomes -10.
            while (availableLength < 0)
            {
                if (shrinkables.Count == 0)
                    break;

                int largestSize1 = (int) shrinkables[0].Sizing.GetDimension(isHeight);
                int secondLargestSize1 = 0;

                float sizeDelta = availableLength;
                foreach (var child in shrinkables)
                {
                    if ((int) child.Sizing.GetDimension(isHeight) > largestSize1)
                    {
                        secondLargestSize1 = largestSize1;
                        largestSize1 = (int) child.Sizing.GetDimension(isHeight);
                    }

                    if ((int) child.Sizing.GetDimension(isHeight) < largestSize1)
                    {
                        secondLargestSize1 = Math.Max(secondLargestSize1, (int) child.Sizing.GetDimension(isHeight));

                        sizeDelta = secondLargestSize1 - largestSize1;
                    }
                }

                sizeDelta = (int) Math.Max(sizeDelta, availableLength / shrinkables.Count);
                if (sizeDelta == 0)
                    return;

                foreach (var child in shrinkables.ToArray())
                {
                    int initialSize1 = (int) child.Sizing.GetDimension(isHeight);
                    var childDim = child.Sizing.GetDimension(isHeight);
                    if (childDim.Size == largestSize1)
                    {
                        childDim.Size += (int) sizeDelta;
                        // A child that reaches its minimum is removed from the candidates. The
                        // loop iterates over a copy, so removing it here is allowed.
                        if ((int) childDim <= childDim.Minimum)
                            shrinkables.Remove(child);

                        availableLength -= childDim.Size - initialSize1;
                    }

                    // The adjusted dimension is written back through a new FSize, keeping the
                    // other axis unchanged.
                    if (isHeight)
                        child.Sizing = new FSize(child.Sizing.Width, childDim);
                    else
                        child.Sizing = new FSize(childDim, child.Sizing.Height);
                }
            }
        }
    }
}
