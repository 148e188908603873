/*
 * Draws and handles the chevron button that lists toolbar icons which did not fit in their row. It
 * starts hidden and sized as one toolbar button, and its data model is a pseudo element carrying
 * the localized left and right macro labels and mouse buttons. Painting draws only when some
 * sibling icon is hidden, and a click collects the hidden siblings' toolbar items and opens a
 * right-click or left-click menu with them. The tooltip shows under a similar hidden-sibling
 * condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.UI.Internal.Extensions;
using Rhino.UI.Internal.TabPanelForms;
using Rhino.UI.Internal.TabPanels.IO;
using Rhino.UI.Internal.TabPanels.IO.Structures;

namespace Rhino.UI.Internal.TabPanels.Flex
{
  internal class OverflowControl : InteractiveFlexControl
  {
    protected override bool CreateChildren()
    {
      return false;
    }

    public OverflowControl(FlexControl parent, FlexiContainer flexi) : base(parent, flexi)
    {
      Sizing = FSize.Fixed(Settings.Buttons.TotalButtonSize, Settings.Buttons.TotalButtonSize);
      Visible = false;
      DataModel = DataNodeViewModel.NodeToModel(
          new PseudoElement(
            Localization.LocalizeString("Left Macros", 4521),
            Localization.LocalizeString("Right Macros", 4522),
            MouseButtons.Primary,
            MouseButtons.Alternate));
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      if (Parent is not ToolbarTabContents content)
      {
        return;
      }

      if (Host == null)
      {
        return;
      }

      // Are we actually wrapped

      var wrapped = content.TrulyWrapped();

      // Are all children visible
      bool hiddenChild = false;
      // Walks siblings from the end; the first hidden icon control found decides, and children
      // that are not icon controls with an item are ignored.
      for (int ii = Parent.Children.Count - 1; ii > 0; ii--)
      {
        if (Parent.Children[ii] is not ToolbarIconControl {Item: { }} iconControl)
        {
          continue;
        }

        // When the row truly wraps, hidden separators do not count, so a wrapped row whose only
        // hidden children are separators draws no chevron.
        if (wrapped)
        {
          // Wrapped but also this is a separator - skip it
          if (iconControl.Item.IsSeparator())
          {
            continue;
          }

        }

        if (!iconControl.Visible)
        {
          hiddenChild = true;
          break;
        }
      }

      if (!hiddenChild)
        return;

      var bounds = new RectangleF(new PointF(0, 0), Bounds.Size);
      if (this.IsInside(State.CurrentMouseLocation))
      {
        var hoverBg = Settings.Style.HoverBackground;
        // make it more transparent - it looks way different to regular
        // hover backgrounds
        hoverBg.Ab = 120;

        e.Graphics.FillRectangle(hoverBg, bounds);
      }

      Drawing.DrawChevron(e.Graphics, bounds);
    }

    public override bool OnClick(MouseEventArgs e)
    {
      if (Parent == null)
      {
        return false;
      }

      // Returns false so the click is not consumed when every sibling is visible or a drag is in
      // progress.
      if (Parent.Children.All(c=>c.Visible))
      {
        return false;
      }

      if (State.DragData != null)
        return false;
      return ShowContextMenu(e.Buttons);
    }

    private bool ShowContextMenu(MouseButtons buttons)
    {
      if (Parent == null)
      {
        return false;
      }

      if (Host == null)
      {
        return false;
      }

      // Items keep sibling order; children without a toolbar item are skipped, and the list may be
      // empty.
      var hidden = new List<ToolbarItem>(Parent.Children.Count);
      foreach (var child in Parent.Children)
      {
        if (child.Visible)
        {
          continue;
        }

        if (child is not ToolbarIconControl icon)
        {
          continue;
        }

        if (icon.Item is not {} data)
        {
          continue;
        }

        hidden.Add(data);
      }

      // The secondary button opens the right-click menu, any other button the left-click one; true
      // is returned even when the factory yields no menu.
      if (buttons == MouseButtons.Alternate)
      {
        ToolbarContextMenu.CreateRightClickMenu(Host, hidden)?.Show(Host);
      }
      else
      {
        ToolbarContextMenu.CreateLeftClickMenu(Host, hidden)?.Show(Host);
      }
      return true;
    }

    public override bool ShowCustomToolTip()
    {
      return Visible && (Parent?.Children.Any(c => !c.Visible) ?? false);
    }
  }
}
