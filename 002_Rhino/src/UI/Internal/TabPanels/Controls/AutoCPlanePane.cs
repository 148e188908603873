/*
 * Status bar pane that shows and toggles automatic construction-plane alignment for the active
 * document and draws a lock icon at its left edge, which locks or unlocks the current auto plane.
 * All document state is read and changed through named host callbacks keyed by the document's
 * runtime serial number. The pane keeps only cached copies of "has plane" and "is locked", which
 * decide when to repaint, which tooltip to show and whether an icon click counts. UpdateUI
 * refreshes those caches, the label and the tooltip, while OnPaint queries the host again to pick
 * the icon. Mouse handlers send clicks inside the icon rectangle to the lock toggle and all other
 * clicks to the base pane's Toggle.
 */
using System;
using System.Runtime;

using Eto.Drawing;
using Eto.Forms;

using Rhino;
using Rhino.ApplicationSettings;
using Rhino.Runtime;
using Rhino.UI;
using Rhino.UI.Controls;
using IStrings = Rhino.UI.LocalizeStringPair;
using Rhino.UI.Internal.TabPanels.Controls;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  internal class AutoCPlanePane : StatusBarPane
  {
    /// <summary>
    /// Edge length in pixels of the lock icon, used both to size the icon rectangle and to reserve
    /// text margin so the label starts to the right of it.
    /// </summary>
    const int LockIconSize = 18;

    CheckMenuItem LockItem;
    CheckMenuItem StickyItem;
    CheckMenuItem ObjectAlignmentItem;
    CheckMenuItem WorldAlignmentItem;
    CheckMenuItem ViewAlignmentItem;

    /// <summary>
    /// Cached results of the last host queries, updated only through SetHasCplane and
    /// SetAutoCplaneIsLocked; the tooltip and the mouse-up check read these, not the host.
    /// </summary>
    bool hasAutoCplane;
    bool autoCplaneIsLocked;

    /// <summary>
    /// Alignment value the label text was last built for, so Text is relocalized only when the
    /// setting changes.
    /// </summary>
    int _previousAlignment;

    public AutoCPlanePane(StatusBar bar) : base(bar, Localization.LocalizeString("Auto Align CPlane", 2492), AutoSizeFixedWidth)
    {
      Pushed = ModelAidSettings.AutoAlignCPlane;

      var contextMenu = new ContextMenu();

      // Set up context menu //
      // Sticky item
      contextMenu.Items.Add(StickyItem = new CheckMenuItem
      {
        Text = Localization.LocalizeString("Sticky Auto CPlane", 2666),
        Command = new Command((s, e) => ModelAidSettings.StickyAutoCPlane = !ModelAidSettings.StickyAutoCPlane)
      });

      // Separator
      contextMenu.Items.Add(new SeparatorMenuItem());

      // Lock item
      contextMenu.Items.Add(LockItem = new CheckMenuItem
      {
        Text = Localization.LocalizeString("Lock Auto CPlane", 2667),
        Command = new Command((s, e) =>
          {
            ToggleLock();
          })
      });

      // Separator
      contextMenu.Items.Add(new SeparatorMenuItem());

      // CPlane alignment
      contextMenu.Items.Add(ObjectAlignmentItem = new CheckMenuItem
      {
        Text = Localization.LocalizeString("Align to Object", 2517),
        Enabled = false,
        Command = new Command((s, e) => ModelAidSettings.AutoCPlaneAlignment = 0)
      });

      // The three alignment items write the codes 0, 1 and 2 to AutoCPlaneAlignment;
      // ContextMenu_Opening and UpdateUI interpret the same codes.
      contextMenu.Items.Add(WorldAlignmentItem = new CheckMenuItem
      {
        Text = Localization.LocalizeString("Align to World", 2518),
        Enabled = false,
        Command = new Command((s, e) => ModelAidSettings.AutoCPlaneAlignment = 1)
      });

      contextMenu.Items.Add(ViewAlignmentItem = new CheckMenuItem
      {
        Text = Localization.LocalizeString("Align to View", 2519),
        Enabled = false,
        Command = new Command((s, e) => ModelAidSettings.AutoCPlaneAlignment = 2)
      });

      // The menu items do not track the settings themselves, so the Opening handler refreshes
      // their enabled and checked states each time the menu is shown.
      ContextMenu = contextMenu;
      ContextMenu.Opening += ContextMenu_Opening;

      // Give a little bit of space for the icon
      TextMargin = HorizontalPadding + LockIconSize + 2;
      TextAlignment = TextAlignment.Left;
    }

    /// <summary>
    /// Asks the host to flip the lock state of this document's auto plane and does nothing without
    /// a document; callers must invalidate or refresh to see the change.
    /// </summary>
    void ToggleLock()
    {
      if (Document != null)
      {
        using (var e = new NamedParametersEventArgs())
        {
          e.Set("docSerial", Document.RuntimeSerialNumber);
          HostUtils.ExecuteNamedCallback("Rhino.AutoCPlane.ToggleAutoAlignCPlaneLock", e);
        }
      }
    }

    /// <summary>
    /// Lock is offered only when the document has an auto plane. For alignment 0, 1 or 2 exactly
    /// one item is checked; any other value leaves the previous check marks as they were.
    /// </summary>
    void ContextMenu_Opening(object sender, EventArgs e)
    {
      LockItem.Enabled = DocumentHasAutoCPlane(Document);
      LockItem.Checked = DocumentAutoCPlaneIsLocked(Document);

      StickyItem.Checked = ModelAidSettings.StickyAutoCPlane;

      int alignment = ModelAidSettings.AutoCPlaneAlignment;
      if (alignment == 0)
      {
        ObjectAlignmentItem.Checked = true;
        WorldAlignmentItem.Checked = false;
        ViewAlignmentItem.Checked = false;
      }
      else if (alignment == 1)
      {
        ObjectAlignmentItem.Checked = false;
        WorldAlignmentItem.Checked = true;
        ViewAlignmentItem.Checked = false;
      }
      else if (alignment == 2)
      {
        ObjectAlignmentItem.Checked = false;
        WorldAlignmentItem.Checked = false;
        ViewAlignmentItem.Checked = true;
      }
    }

    /// <summary>
    /// Example: alignment changing from 0 to 1 sets the label to "Auto CPlane (World)"; any value
    /// other than 0 or 1 shows the View text. The tooltip is set last because it reads the freshly
    /// updated caches.
    /// </summary>
    public override void UpdateUI()
    {
      Pushed = ModelAidSettings.AutoAlignCPlane;

      int alignment = ModelAidSettings.AutoCPlaneAlignment;
      if (_previousAlignment != alignment)
      {
        _previousAlignment = alignment;
        if (alignment == 0)
        {
          Text = Localization.LocalizeString("Auto CPlane (Object)", 2520);
        }
        else if (alignment == 1)
        {
          Text = Localization.LocalizeString("Auto CPlane (World)", 2521);
        }
        else
        {
          Text = Localization.LocalizeString("Auto CPlane (View)", 2522);
        }
      }

      // draw an icon if there is a current auto cplane
      SetHasCplane(DocumentHasAutoCPlane(Document));
      SetAutoCplaneIsLocked(DocumentAutoCPlaneIsLocked(Document));
      SetCursorAwareTooltip();
    }

    /// <summary>
    /// Repaints only when the value actually changes, so repeated UpdateUI calls do not cause
    /// redraws.
    /// </summary>
    void SetHasCplane(bool has)
    {
      if (has != hasAutoCplane)
      {
        hasAutoCplane = has;
        Invalidate();
      }
    }

    void SetAutoCplaneIsLocked(bool locked)
    {
      if (autoCplaneIsLocked != locked)
      {
        autoCplaneIsLocked = locked;
        Invalidate();
      }
    }

    /// <summary>
    /// These properties look the icon up on every access, so OnPaint's null check and draw each
    /// perform a lookup.
    /// </summary>
    Icon LockIconGrayedOut => global::Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(global::Rhino.Resources.ResourceIds.Svg_namedViewLockGraySvg, new Size(LockIconSize, LockIconSize));

    Icon LockedIcon => global::Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(global::Rhino.Resources.ResourceIds.Svg_namedViewLockSvg, new Size(LockIconSize, LockIconSize));

    Icon UnlockedIcon => global::Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(global::Rhino.Resources.ResourceIds.Svg_namedViewLockHotSvg, new Size(LockIconSize, LockIconSize));

    /// <summary>
    /// Returns false when there is no document or the host does not supply "autoCPlaneLocked".
    /// </summary>
    bool DocumentAutoCPlaneIsLocked(RhinoDoc doc)
    {
      if (doc != null)
      {
        using (var eventArgs = new NamedParametersEventArgs())
        {
          eventArgs.Set("docSerial", doc.RuntimeSerialNumber);
          HostUtils.ExecuteNamedCallback("Rhino.AutoCPlane.DocumentAutoCPlaneIsLocked", eventArgs);
          if (eventArgs.TryGetBool("autoCPlaneLocked", out bool locked))
          {
            return locked;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Returns false when there is no document or the host does not supply "hasAutoCPlane".
    /// </summary>
    bool DocumentHasAutoCPlane(RhinoDoc doc)
    {
      if (doc != null)
      {
        using (var eventArgs = new NamedParametersEventArgs())
        {
          eventArgs.Set("docSerial", doc.RuntimeSerialNumber);
          HostUtils.ExecuteNamedCallback("Rhino.AutoCPlane.DocumentHasAutoCPlane", eventArgs);
          if (eventArgs.TryGetBool("hasAutoCPlane", out bool hasCplane))
          {
            return hasCplane;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Returns true whenever a document exists, regardless of what the callback did.
    /// </summary>
    bool EnableAutoAlignCPlane(bool enable, RhinoDoc doc)
    {
      if (doc != null)
      {
        using (var eventArgs = new NamedParametersEventArgs())
        {
          eventArgs.Set("enable", enable);
          eventArgs.Set("docSerial", doc.RuntimeSerialNumber);
          HostUtils.ExecuteNamedCallback("Rhino.AutoCPlane.EnableAutoAlignCPlane", eventArgs);
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Requests the opposite of the current global setting, then refreshes so Pushed and the label
    /// follow the new value.
    /// </summary>
    protected override void Toggle()
    {
      EnableAutoAlignCPlane(!ModelAidSettings.AutoAlignCPlane, Document);
      UpdateUI();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      // Example with pane height 24: the 18-pixel square starts at HorizontalPadding, is shifted
      // down by (24 - 18) / 2 = 3, then shrunk by 1 on each side to 16 by 16 at y 4.
      iconRectangle = RectangleF.FromSides(HorizontalPadding, 0, HorizontalPadding + LockIconSize, LockIconSize);
      iconRectangle.Offset(0, (Height - iconRectangle.Height) / 2);
      float reduceByPixels = 1;
      iconRectangle.Inflate(-reduceByPixels, -reduceByPixels);

      // Null when the pane has no parent window.
      float? logicalPixelSize = ParentWindow?.LogicalPixelSize;
      if (DocumentHasAutoCPlane(Document))
      {
        if (DocumentAutoCPlaneIsLocked(Document))
        {
          if (LockedIcon != null)
          {
            e.Graphics.DrawPixelPerfectImage(logicalPixelSize, LockedIcon, iconRectangle);
          }
        }
        else
        {
          if (UnlockedIcon != null)
          {
            e.Graphics.DrawPixelPerfectImage(logicalPixelSize, UnlockedIcon, iconRectangle);
          }
        }

        // The rounded highlight appears only while hovering and only when a plane exists to lock.
        if (mouseOverIcon)
          using (var path = GraphicsPath.GetRoundRect(iconRectangle, 2))
            e.Graphics.DrawPath(ThemeSettings.Frame.Button.EnabledPressed.Background, path);
      }
      else if (LockIconGrayedOut != null)
      {
        e.Graphics.DrawPixelPerfectImage(logicalPixelSize, LockIconGrayedOut, iconRectangle);
      }
    }

    /// <summary>
    /// Assigned in OnPaint, so hit tests before the first paint use a default, empty rectangle.
    /// </summary>
    RectangleF iconRectangle;
    bool mouseOverIcon;
    bool mouseDownOnIcon;

    /// <summary>
    /// A press inside the icon is marked handled so the base pane does not treat it as a toggle
    /// click.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (iconRectangle.Contains(e.Location))
      {
        mouseDownOnIcon = true;
        e.Handled = true;
      }
      else
      {
        base.OnMouseDown(e);
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      // The lock toggles only when both press and release fall inside the icon and the cached
      // state says a plane exists; any other release goes to the base pane. The press flag is
      // cleared after every release.
      if (iconRectangle.Contains(e.Location) && mouseDownOnIcon && hasAutoCplane)
      {
        ToggleLock();
        Invalidate();
        e.Handled = true;
      }
      else
      {
        base.OnMouseUp(e);
      }

      mouseDownOnIcon = false;
    }

    /// <summary>
    /// Tooltip and repaint are updated only when the hover state flips.
    /// </summary>
    void CheckMouseOverIcon(MouseEventArgs e)
    {
      // Draw a rounded rect if the mouse is over the icon
      var overIcon = iconRectangle.Contains(e.Location);
      if (overIcon != mouseOverIcon)
      {
        mouseOverIcon = overIcon;
        SetCursorAwareTooltip();
        Invalidate();
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      CheckMouseOverIcon(e);
    }

    /// <summary>
    /// Leaving runs the same check, recomputing hover from the event location.
    /// </summary>
    protected override void OnMouseLeave(MouseEventArgs e)
    {
      base.OnMouseLeave(e);
      CheckMouseOverIcon(e);
    }

    /// <summary>
    /// Setting off gives "Enable"; setting on while hovering the icon with a plane gives Lock or
    /// Unlock from the cached lock state; otherwise "Disable". ToolTip is assigned only when the
    /// text differs.
    /// </summary>
    void SetCursorAwareTooltip()
    {
      string tooltip;
      if (ModelAidSettings.AutoAlignCPlane)
      {
        if (hasAutoCplane && mouseOverIcon)
        {
          if (autoCplaneIsLocked)
          {
            tooltip = Localization.LocalizeString("Unlock Auto CPlane", 1295);
          }
          else
          {
            tooltip = Localization.LocalizeString("Lock Auto CPlane", 1549);
          }
        }
        else
        {
          tooltip = Localization.LocalizeString("Disable Auto CPlane", 1856);
        }
      }
      else
      {
        tooltip = Localization.LocalizeString("Enable Auto CPlane", 1863);
      }

      if (ToolTip != tooltip)
      {
        ToolTip = tooltip;
      }
    }
  }
}
