using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.MenuEditor
{
  /// <summary>
  /// Hosts the menu bar, a divider line and a canvas where drop-down and nested pop-ups are
  /// positioned in pixels.
  /// </summary>
  class LayoutMenuControl : Panel
  {
    Panel CanvasHost { get; }
    PixelLayout Canvas { get; }
    LineControl Line { get; }

    public LayoutMenuControl()
    {
      Rhino.UI.Controls.RhinoLayout.DisablePanelColorStyling(this);

      Canvas = new PixelLayout()
      {
        BackgroundColor = Rhino.UI.EtoExtensions.ToEto(ApplicationSettings.AppearanceSettings.GetPaintColor(ApplicationSettings.PaintColor.EditMenuPopUpBackground))
      };

      CanvasHost = new Panel
      {
        Padding = new Padding(1, 0, 1, 1),
        BackgroundColor = TabPanelColors.EdgeColor,
        Content = Canvas
      };

      Line = new LineControl
      {
        Height = 1,
        Orientation = Orientation.Horizontal
      };
      Line.BindDataContext(c => c.StartGap, (MenuEditorViewModel m) => m.StartGap);
      Line.BindDataContext(c => c.EndGap, (MenuEditorViewModel m) => m.EndGap);
    }

    public void ShowMenuBarPopUp(MenuPopUpControl control, float x)
    {
      // Offsets the left canvas padding so the pop-up lines up with the bar item above it.
      x -= CanvasHost.Padding.Left;
      if (Canvas.Controls.Contains(control))
      {
        Canvas.Move(control, (int)x, 0);
      }
      else
      {
        // Showing a new top-level pop-up clears every pop-up, including open sub-menus.
        if (Canvas.Controls.Count() > 0)
          Canvas.RemoveAll();
        Canvas.Add(control, (int)x, 0);
      }
      control.Visible = true;
    }

    /// <summary>
    /// Closes the other non-root pop-ups that share this pop-up's grandparent, so only one branch
    /// per level stays open.
    /// </summary>
    public void HideSubMenus(MenuPopUpControl control)
    {
      var toRemove = new List<MenuPopUpControl>();
      foreach (var c in Canvas.Controls)
      {
        var popup = c as MenuPopUpControl;
        if (popup != null && !popup.IsRootMenu && c != control && popup.MenuViewModel.Parent.Parent == control.MenuViewModel.Parent.Parent)
        {
          toRemove.Add(popup);
        }
      }
      foreach (var remove in toRemove)
      {
        RemovePopUp(remove);
      }
    }

    void RemovePopUp(MenuPopUpControl control)
    {
      control.Visible = false;
      // Closes a pop-up together with every deeper pop-up under its grandparent.
      if (Canvas.Controls.Contains(control))
      {
        Canvas.Remove(control);
        RemoveWithSameParent(control.MenuViewModel.Parent.Parent);
      }
      control.Visible = false;
    }

    public void RemoveWithSameParent(EditMenuItem parent)
    {
      var toRemove = new List<MenuPopUpControl>();
      if (parent != null)
      {
        foreach (var c in Canvas.Controls)
        {
          var popup = c as MenuPopUpControl;
          if (popup != null && !popup.IsRootMenu)
          {
            // check if any parent is the same
            var popupParent = popup.MenuViewModel.Parent.Parent;
            while (popupParent != null)
            {
              if (popupParent == parent)
              {
                toRemove.Add(popup);
                break;
              }
              popupParent = popupParent.Parent;
            }
          }
        }
      }
      foreach (var remove in toRemove)
      {
        Canvas.Remove(remove);
        remove.Visible = false;
      }
    }

    /// <summary>
    /// Opens to the right of the anchor rectangle, flips left if it would overflow and the flipped
    /// position stays above 0, then shifts up, but never above 0.
    /// </summary>
    public void ShowSubMenu(MenuPopUpControl control, RectangleF screenRectangle)
    {
      HideSubMenus(control);
      var rect = Canvas.RectangleFromScreen(screenRectangle);

      // show to the right
      var point = rect.TopRight;

      if (Canvas.Controls.Contains(control))
      {
        Canvas.Move(control, point.ToEtoPoint());
      }
      else
      {
        Canvas.Add(control, point.ToEtoPoint());
      }
      control.Visible = true;

      var size = control.GetPreferredSize();
      // Before the first layout, width and height may still be 0, so the preferred size is used
      // instead.
      var width = control.Width < 1 ? size.Width : control.Width;
      var height = control.Height < 1 ? size.Height : control.Height;

      var oldPoint = point;
      // check if we're out of bounds
      if (point.X + width > Canvas.Width)
      {
        // show to the left
        var pointLeft = rect.TopLeft;
        pointLeft.X -= width;
        if (pointLeft.X > 0)
        {
          point = pointLeft;
        }
      }
      // move up if out of bounds
      var right = point.Y + height;
      if (right > Canvas.Height)
      {
        point.Y = Math.Max(0, point.Y - (right - Canvas.Height));
      }
      if (point != oldPoint)
      {
        Canvas.Move(control, point.ToEtoPoint());
      }
    }

    public void RecalculateLayout(MenuEditorViewModel viewModel, bool editSelected = false)
    {
      // A full rebuild drops all open pop-ups and recreates the menu bar.
      Canvas.Contents.Clear();
      Content = new TableLayout
      {
        Padding = Padding.Empty,
        Spacing = Size.Empty,
        Rows =
        {
          new MenuBarControl(this, viewModel, editSelected),
          new TableRow(new TableCell(Line, true)),
          new TableRow(new TableCell(CanvasHost, true))
          {
            ScaleHeight = true
          }
        }
      };
    }
  }
}
