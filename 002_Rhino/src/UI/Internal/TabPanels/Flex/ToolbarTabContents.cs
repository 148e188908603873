using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanelForms;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Helpers;
using Rhino.UI.Internal.TabPanels.IO.Structures;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Rhino.UI.Internal.TabPanels.Flex
{
    /// <summary>
    ///     A panel that displays the buttons of a given <see cref="NewToolBar"/>
    /// </summary>
    internal sealed class ToolbarTabContents : InteractiveFlexControl
    {
        /// <summary>
        ///     The view model of the toolbar bar
        /// </summary>
        public ToolbarViewModel Model => DataModel as ToolbarViewModel;

        /// <summary>
        ///     The toolbar
        /// </summary>
        public NewToolBar Toolbar => Model?.Bar;

        /// <summary>
        ///     The determined method of rendering a separator when the tab isn't in a horizontal orientation
        /// </summary>
        public bool ShowSeparatorsAsHorizontal { get; set; }

        /// <inheritdoc/>
        public ToolbarTabContents(NewToolBar data, FlexControl parent, FlexiContainer flexi)
            : base(parent, flexi)
        {
            // Tab contents are a container for buttons, so clicks on it never select it as an
            // item.
            CanBeSelected = false;
            DataModel = new ToolbarViewModel(data);

            // Grow with the button size as minimum, so an empty toolbar still keeps one button's
            // height and width.
            Sizing = FSize.Grow(Settings.Buttons.TotalButtonSize);

            // Buttons that do not fit flow onto a new line; PostLayoutPass may later fold the
            // hidden tail into the overflow button.
            Wrapping = WrapStyle.NewLine;

            // Only the toolbar whose id is the container's selected id starts visible; a null
            // toolbar or one without a ContainerData parent starts hidden.
            Visible = data?.Parent is ContainerData container && container.SelectedId == data.Id;
            ZIndex = 10;
        }

        /// <inheritdoc/>
        public ToolbarTabContents(ReferencedToolbar toolRef, FlexControl parent, FlexiContainer flexi)
       : this(toolRef.GetReference() as NewToolBar, parent, flexi)
        {
        }

        /// <inheritdoc/>            
        public override bool OnClick(MouseEventArgs e)
        {
            // Both callbacks below go through the host, so without one the click is left
            // unhandled.
            if (Host is null) { return false; }
            if (!Options.AllowMenus) { return false; }

            if (e.Buttons == MouseButtons.Alternate)
            {
                // The gear menu is built here only with the new window layouts and a container
                // (the toolbar's parent, or for a docked container's toolbar reference the tabbed
                // control above these contents); otherwise the host is asked to show it.
                if (ToolbarSettings.UseNewWindowLayouts && (Toolbar.Parent as ContainerData ?? (Parent?.Parent as TabbedControl)?.Data as ContainerData) is ContainerData container)
                {
                    new GearMenu(Host.Instance, container, RhinoWorkspacePosition.Floating, Host).Show();
                }
                else
                {
                    Host.OnCustomCallback(this, "GearMenu", Host.Instance, e.Location);
                }

                // The context menu callback is raised after either gear menu path, and the
                // alternate click is always reported as handled.
                Host.OnCustomCallback(this, "ContextMenu", Host.Instance, e.Location);
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        protected override bool CreateChildren()
        {
            // Children are built once; a second call leaves the existing controls and reports that
            // nothing was created.
            if (Children.Count > 0)
            {
                return false;
            }

            // Only ToolbarItem nodes become buttons, and items unavailable on the current platform
            // are skipped entirely, not just hidden.
            foreach (ToolbarItem node in Toolbar.Children.OfType<ToolbarItem>())
            {
                if (node.IsUnAvailableOnPlatform())
                {
                    continue;
                }

                var c = new ToolbarIconControl(node, this, Host);
                Add(c);
            }

            // The overflow control is always added last; PostLayoutPass and the drop preview both
            // look for it at the end of Children.
            Add(new OverflowControl(this, Host));

            return true;
        }



        /// <inheritdoc/>
        protected override void ConditionalElements()
        {
            // Default width rule for drop previews when items are not forced into one column.
            FDimension expression = FDimension.Grow();


            if (RenderAsOneItemPerRow())
            {
                // We can't use Controls.Count directly. We only want to look at "valid" item, not at separators or loading items.
                // We do not care about user comboboxes, since they, too, would will broaden the control.

                // render the control so that it is one item per one line.
                // Each item must ve the same width (the width of the biggest control).

                ShowSeparatorsAsHorizontal = true;

                // Every item takes the width of the widest child, so a column of text buttons
                // lines up; Max throws if Children is empty.
                int width = Children.Max(c => c.Sizing.WidthValue);
                expression = FDimension.Grow(width);

                Debug.Assert(Bounds.Width >= 0, "Bound was invalid at time of calculating One Item per Row");

                // When the widest item is at least as wide as the panel, all items are pinned to
                // the panel width, e.g. widest 180 in a 150 wide panel gives Fixed(150).
                if (width >= Bounds.Width)
                {
                    expression = FDimension.Fixed(Bounds.Width);
                }

                foreach (var child in Children)
                {
                    // Only icon controls are forced; the overflow and other children keep their
                    // own sizing.
                    if (child is ToolbarIconControl icon)
                    {                  
                        icon.ForceSizing(new FSize(expression, FDimension.Fixed(child.Sizing.HeightValue)));
                    }
                }
            }


            /*
             * 
             * 
             * DROP CONTROL CODE
             * 
             * 
             * 
             */

            if (!Options.AllowDrag)
            {
                // The rest of this method inserts a drop preview, which only applies while a
                // toolbar item is being dragged over this panel.
                return;
            }
            if (State.DragData is null)
            {
                return;
            }

            if (State.DragData is not ToolbarItem)
            {
                return;
            }

            if (Host is not null)
            {
                if (Data is null)
                {
                    // Not sure why we are getting the FC here...
                    return;
                }

                // A preview is still shown in a read-only or unmodifiable file, but flagged so it
                // can draw as a refused drop.
                bool readonlyEnvironment = false;
                if (Data.TryGetParent(out RuiFile root))
                {
                    readonlyEnvironment = root.IsReadOnly || !root.HasUserPermissionToModify;
                }

                bool added = false;
                // The screen mouse position is converted to host coordinates to be compared
                // against child bounds.
                Point local = (Point)State.CurrentMouseLocation.ToLocal(Host);
                for (int i = 0; i < Children.Count; i++)
                {
                    if (Children[i].Bounds.Contains(local))
                    {
                        // we want to insert the control at this location, which is before the current control

                        var idx = i;
                        // The preview takes the size the dragged item would have as a real
                        // control, so the layout shifts exactly as after the drop.
                        var previewC = new DropControl(this, Host)
                        {
                            Sizing = FlexControl.NodeToControl(State.DragData).Sizing,
                            IsReadOnly = readonlyEnvironment
                        };

                        // In the one-per-row layout the preview must match the forced column width
                        // or the column would break.
                        if (RenderAsOneItemPerRow())
                        {
                            // Keep the sizing height, but enforce the width.
                            previewC.Sizing = new FSize(expression, FDimension.Fixed(previewC.Sizing.HeightValue));
                        }

                        // Inserting at the hovered child's index places the preview before it,
                        // pushing the hovered item one slot later.
                        Children.Insert(idx, previewC);
                        added = true;
                        break;
                    }
                }
                // Pointer is inside the panel but over no child, e.g. in the empty space after the
                // last button.
                if (!added)
                {
                    // We did not find a spot to insert such a control, so its probably after the last item, but before the overflow.

                    if (Bounds.Contains(local))
                    {
                        var previewC = new DropControl(this, Host)
                        {
                            Sizing = FlexControl.NodeToControl(State.DragData).Sizing,
                            IsReadOnly = readonlyEnvironment
                        };
                        if (RenderAsOneItemPerRow())
                        {
                            // Keep the sizing height, but enforce the width.
                            previewC.Sizing = new FSize(expression, FDimension.Fixed(previewC.Sizing.HeightValue));
                        }


                        // The preview goes just before the overflow button; without an overflow
                        // control no preview is inserted.
                        int idx = Children.FindIndex(0, c => c is OverflowControl);
                        if (idx < 0)
                        {
                            return;
                        }
                        Children.Insert(idx, previewC);
                    }
                }
            }
        }

        /// <summary>
        ///     Determines if this tab wants to be rendered like on a sidebar, one item per row.
        /// </summary>
        public bool RenderAsOneItemPerRow()
        {
            // Column layout is only for side docks with text shown; top, bottom and undocked hosts
            // keep rows.
            if (Host is null) { return false; }
            if (!Settings.Buttons.ShowTextAsColumns) { return false; }
            if (Host.Orientation == RhinoWorkspacePosition.Top) { return false; }
            if (Host.Orientation == RhinoWorkspacePosition.Bottom) { return false; }
            if (Host.Orientation == RhinoWorkspacePosition.None) { return false; }
            if (Toolbar is null) { return false; }
            if (Toolbar.ItemDisplayStyle.HasFlag(ButtonDisplayMode.Text)) { return true; }
            return false;
        }

        private bool IsSeparator(FlexControl control)
        {
            return control.Data is ToolbarItem i && i.Style == ButtonStyle.Separator;
        }

        /// <inheritdoc/>
        protected override void PostLayoutPass()
        {
            // Runs after layout: the first laid-out child that was hidden marks where the row is
            // cut off and the overflow button takes its place.
            if (!Options.HideSeparatorsOnMultipleRows) { return; }
            for (int i = 0; i < Children.Count; i++)
            {
                var child = Children[i];
                // Children hidden with empty bounds were never laid out and are not a sign of
                // overflow.
                if (!child.Visible)
                {
                    if (child.Bounds.IsEmpty)
                    {
                        continue;
                    }

                    // The overflow itself being the hidden one means nothing else overflowed, so
                    // there is nothing to move.
                    if (child is OverflowControl)
                    {
                        return;
                    }

                    var overflow = Children.LastOrDefault() as OverflowControl;
                    if (overflow is not null)
                    {


                        // we need to move the Overflow to the new spot.
                        // We can not just simply change locations since we depend
                        // on the order of Children for rendering.

                        // Lets say we have an odd scenario:
                        // g s g s g s g s overflow
                        // and we are supposed to move it to the 3rd control
                        // then the 3rd gets hidden with everything after it.
                        // This mean it will become
                        // g s g overflow
                        // Which is odd, because the separator should still be there.
                        // So we find the "place" we will hide it at, making sure that
                        // it does not mean we hide the last separator as well.

                        int hideIndex = i == 0 ? 0 : i - 1;
                        // Step back past a separator so the overflow does not end up right after a
                        // dangling separator, e.g. hidden at 4 with a separator at 3 gives
                        // hideIndex 2.
                        if (hideIndex > 0 && IsSeparator(Children[hideIndex]))
                        {
                            hideIndex--;
                        }
                        List<Point> locations;

                        // In the column layout the overflow must match the width of the first
                        // non-separator button.
                        if (RenderAsOneItemPerRow())
                        {
                            // must be the same width as the rest
                            var width = Children.FirstOrDefault(c => (c as ToolbarIconControl)?.Item?.IsSeparator() == false)
                                ?.Sizing.Width ?? child.Sizing.Width;

                            overflow.Sizing = new FSize(width, FDimension.Fixed(Settings.Buttons.TotalButtonSize));
                        }

                        // Since we are only moving the overflow, remember the locations
                        // of the controls from the hide index onwards.
                        locations = Children.GetRange(hideIndex, Children.Count - hideIndex).Select(c => c.Location).ToList();

                        overflow.Visible = true;
                        // The overflow is taken from the end (it was found via LastOrDefault) and
                        // reinserted at hideIndex, keeping render order consistent with position.
                        Children.RemoveAt(Children.Count - 1);
                        Children.Insert(hideIndex, overflow); //move it to the end of visible items.

                        // The overflow inherits the position of the first displaced slot; every
                        // control after it is hidden.
                        for (int j = 0; j < locations.Count; j++)
                        {
                            Children[hideIndex + j].Location = locations[j];
                            if (j > 0)
                            {
                                Children[hideIndex + j].Visible = false;
                            }
                        }

                        return;
                    }
                }
            }
        }

        /// <inheritdoc/>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (Parent is null)
            {
                return;
            }

            if (e.ClipRectangle.IsEmpty)
            {
                return;
            }



            // Drawing is clipped rather than using the bounds, so only the invalidated area is
            // repainted.
            RectangleF clipping = e.ClipRectangle;

            // Shave off the hanging 1px of nothingness due to how
            // the textbox offsets the Window.
            // since this is a flex control that goes across the entire width
            // we can just do this.
            clipping.Y += 1;
            clipping.Height -= 1;

            // A 1px high clip becomes empty after shaving and nothing is drawn.
            if (clipping.IsEmpty) { return; }

            e.Graphics.FillRectangle(Settings.Style.Background.GetBrush(), clipping);
        }

        /// <summary>
        ///     Determines if the layout engine determined wrapping on this control.
        /// </summary>
        /// <returns>
        ///     True if the wrap indicies count is greater than 0 and the line break
        ///     is not only caused by the overflow control; otherwise false.
        /// </returns>
        public bool TrulyWrapped()
        {
            var truelyWrapped = WrapIndicies.Count > 0;
            if (truelyWrapped)
            {
                // We can't just use the WrapIndicies in this case, we need to check if the line
                // break is the result of the overflow control not "fitting".
                if (WrapIndicies[0] == Children.Count - 1 && Children[WrapIndicies[0]] is OverflowControl)
                {
                    truelyWrapped = false;
                }
            }

            return truelyWrapped;
        }
    }
}
